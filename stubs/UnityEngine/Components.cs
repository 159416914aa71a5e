// Stand-in for the Unity engine: the components that a scene wires, physics' raycast, UI, the event system and scene loading.
namespace UnityEngine {

	public class Camera : Behaviour {
		/// <summary>
		/// This stub starts at 1. Unity's cameras default to a size of 5 and to perspective.
		/// </summary>
		public float orthographicSize = 1;
		public Rect rect = new Rect(0, 0, 1, 1);
		public Color backgroundColor;

		// Orthographic, rotation left out: the view is 2 * orthographicSize high, around the camera's position.
		public Vector3 ScreenToWorldPoint(Vector3 p){
			float w = rect.width * Screen.width, h = rect.height * Screen.height;
			Vector3 c = transform.position;
			return new Vector3(c.x + ((p.x - rect.x * Screen.width) / w * 2 - 1) * orthographicSize * w / h, c.y + ((p.y - rect.y * Screen.height) / h * 2 - 1) * orthographicSize, c.z + p.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 p){
			float w = rect.width * Screen.width, h = rect.height * Screen.height;
			Vector3 c = transform.position;
			return new Vector3(rect.x * Screen.width + ((p.x - c.x) / (orthographicSize * w / h) + 1) / 2 * w, rect.y * Screen.height + ((p.y - c.y) / orthographicSize + 1) / 2 * h, p.z - c.z);
		}
	}

	public class Material {
		public Color color = Color.white;
	}

	public class Renderer : Component {
		public Material[] materials;
	}

	public class TextMesh : Component {
		public string text;
		public Color color = Color.white;
		public float lineSpacing = 1;
		public float characterSize = 1;
	}

	public class AudioClip : Object {
	}

	public class AudioSource : Behaviour {
		public AudioClip clip;
		public float volume = 1;
		public float pitch = 1;
		public bool isPlaying;

		public void Play(){ isPlaying = true; }
		public void Pause(){ isPlaying = false; }
	}

	public class ParticleSystem : Component {
		public bool isPlaying;
		public int particleCount;

		public void Play(){ isPlaying = true; }
		public void Stop(){ isPlaying = false; }
		public void Emit(int count){ particleCount += count; }
	}

	public class CanvasGroup : Component {
		public float alpha = 1;
		public bool interactable = true;
		public bool blocksRaycasts = true;
	}

	public class BoxCollider : Component {
		public Vector3 size = new Vector3(1, 1, 1);
	}

	public struct RaycastHit {
		public Transform transform;
	}

	public static class Physics {
		// The nearest active box that the ray meets within max_distance.
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float max_distance){
			hit = new RaycastHit();
			float nearest = max_distance;
			foreach( GameObject g in Engine.scene ){
				BoxCollider box = g.GetComponent<BoxCollider>();
				if( box == null || !g.activeInHierarchy ){ continue; }
				float near = 0, far = max_distance;
				for( int axis = 0; axis < 3; axis++ ){
					float low = g.transform.position[axis] - box.size[axis] / 2 - origin[axis];
					float high = low + box.size[axis];
					if( direction[axis] == 0 ){
						if( low > 0 || high < 0 ){ far = -1; }
						continue;
					}
					float t1 = low / direction[axis], t2 = high / direction[axis];
					near = System.Math.Max(near, System.Math.Min(t1, t2));
					far = System.Math.Min(far, System.Math.Max(t1, t2));
				}
				// near starts at 0, so a ray whose origin is inside a box hits it at distance 0.
				// Unity's Raycast does not report a collider the ray starts inside.
				if( near <= far && near <= nearest ){
					nearest = near;
					hit.transform = g.transform;
				}
			}
			return hit.transform != null;
		}
	}
}

namespace UnityEngine.UI {

	public class Graphic : Behaviour {
		public Color color = Color.white;
	}

	public class Image : Graphic {
	}

	public class Text : Graphic {
		public string text;
	}

	public class Button : Behaviour {
	}
}

namespace UnityEngine.EventSystems {

	// No UI hit-testing here: the host clicks a UI button by calling the method it is wired to.
	public class EventSystem {
		public static EventSystem current = new EventSystem();

		public bool IsPointerOverGameObject(int pointer_id = -1){ return false; }
	}
}

namespace UnityEngine.SceneManagement {

	public static class SceneManager {
		// The scene asked for, -1 for none; the host answers it.
		public static int requested = -1;

		public static void LoadScene(int index){ requested = index; }
	}
}
