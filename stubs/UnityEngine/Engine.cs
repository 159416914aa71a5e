// Stand-in for the Unity engine: the scene's objects, their scripts' lifecycle and coroutines, and the frame loop.
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {

	public class Object {
		public string name;
	}

	public static class Engine {
		public static List<GameObject> scene = new List<GameObject>();

		// One frame: Start once, then Update, on the scripts of active objects; then the coroutines due.
		public static void Frame(){
			Time.frameCount += 1;
			Time.time += Time.deltaTime;
			foreach( MonoBehaviour m in Scripts() ){
				// Start is only invoked here. A Start that returns IEnumerator never runs its body
				// in this stub, while Unity runs it as a coroutine.
				if( !m.started ){ m.started = true; m.Call("Start"); }
				m.Call("Update");
			}
			foreach( MonoBehaviour m in Scripts() ){ m.Resume(); }
			Input.Clear();
		}

		static List<MonoBehaviour> Scripts(){
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach( GameObject g in scene.ToArray() ){
				if( g.activeInHierarchy ){ list.AddRange(g.Scripts(false)); }
			}
			return list;
		}
	}

	public class GameObject : Object {
		public Transform transform;
		public bool activeSelf = true;
		List<Component> components = new List<Component>();

		public GameObject(string name){
			this.name = name;
			transform = AddComponent<Transform>();
			Engine.scene.Add(this);
		}

		public bool activeInHierarchy {
			get { return activeSelf && ( transform.parent == null || transform.parent.gameObject.activeInHierarchy ); }
		}

		public T AddComponent<T>() where T : Component, new() {
			T c = new T();
			c.gameObject = this;
			components.Add(c);
			// Unity calls Awake and then OnEnable when a component is added. This stub calls only
			// OnEnable and never calls Awake anywhere.
			if( c is MonoBehaviour m && activeInHierarchy ){ m.Call("OnEnable"); }
			return c;
		}

		public T GetComponent<T>() where T : Component {
			foreach( Component c in components ){
				if( c is T found ){ return found; }
			}
			return null;
		}

		public void SetActive(bool value){
			if( activeSelf == value ){ return; }
			bool was = activeInHierarchy;
			activeSelf = value;
			if( was != activeInHierarchy ){ Turned(value); }
		}

		void Turned(bool on){
			foreach( MonoBehaviour m in Scripts(false) ){
				if( !on ){ m.StopAllCoroutines(); }
				m.Call(on ? "OnEnable" : "OnDisable");
			}
			foreach( Transform child in transform.children ){
				if( child.gameObject.activeSelf ){ child.gameObject.Turned(on); }
			}
		}

		// The scripts of this object and, with children, of its active children.
		internal List<MonoBehaviour> Scripts(bool children){
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach( Component c in components ){
				if( c is MonoBehaviour m ){ list.Add(m); }
			}
			if( children ){
				foreach( Transform child in transform.children ){
					if( child.gameObject.activeSelf ){ list.AddRange(child.gameObject.Scripts(true)); }
				}
			}
			return list;
		}
	}

	public class Component : Object {
		public GameObject gameObject;

		public Transform transform {
			get { return gameObject.transform; }
		}

		public T GetComponent<T>() where T : Component {
			return gameObject.GetComponent<T>();
		}

		public void BroadcastMessage(string method, object arg = null){
			bool heard = false;
			foreach( MonoBehaviour m in gameObject.Scripts(true) ){
				if( m.Has(method) ){ m.Call(method, arg); heard = true; }
			}
			if( !heard ){ Debug.LogError("BroadcastMessage " + method + " has no receiver!"); }
		}
	}

	public class Behaviour : Component {
	}

	public class Transform : Component {
		public Vector3 localPosition;
		public Vector3 eulerAngles;
		public Vector3 localEulerAngles;
		internal List<Transform> children = new List<Transform>();
		Transform parent_t;

		public Transform parent {
			get { return parent_t; }
			set { parent_t?.children.Remove(this); parent_t = value; value?.children.Add(this); }
		}

		public Vector3 position {
			// Only the parents' positions are added. Unity also applies their rotation and scale.
			get { return parent == null ? localPosition : parent.position + localPosition; }
			set { localPosition = parent == null ? value : value + -parent.position; }
		}
	}

	public class WaitForSeconds {
		public float seconds;

		public WaitForSeconds(float seconds){ this.seconds = seconds; }
	}

	public class Coroutine {
		internal IEnumerator routine;
		internal int frame;
		internal float until;
	}

	public class MonoBehaviour : Behaviour {
		internal bool started;
		List<Coroutine> coroutines = new List<Coroutine>();
		const BindingFlags any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;

		internal bool Has(string method){
			return GetType().GetMethod(method, any) != null;
		}

		internal object Call(string method, object arg = null){
			MethodInfo m = GetType().GetMethod(method, any);
			if( m == null ){ return null; }
			return m.Invoke(this, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 0 ? null : new object[]{ arg }, null);
		}

		// Runs the routine to its first yield at once; the rest waits for the frames.
		public Coroutine StartCoroutine(IEnumerator routine){
			Coroutine c = new Coroutine();
			c.routine = routine;
			coroutines.Add(c);
			Step(c);
			return c;
		}

		public Coroutine StartCoroutine(string method){
			return StartCoroutine((IEnumerator)Call(method));
		}

		public void StopAllCoroutines(){
			coroutines.Clear();
		}

		void Step(Coroutine c){
			if( !c.routine.MoveNext() ){ coroutines.Remove(c); return; }
			c.frame = Time.frameCount;
			c.until = c.routine.Current is WaitForSeconds w ? Time.time + w.seconds : 0;
		}

		internal void Resume(){
			foreach( Coroutine c in coroutines.ToArray() ){
				if( coroutines.Contains(c) && c.frame < Time.frameCount && Time.time >= c.until ){ Step(c); }
			}
		}
	}
}
