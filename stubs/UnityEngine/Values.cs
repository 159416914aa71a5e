// Stand-in for the Unity engine: its value types, maths, time, screen, saved values, input and log.
using System.Collections.Generic;

namespace UnityEngine {

	public struct Vector3 {
		public float x, y, z;

		public Vector3(float x, float y, float z){ this.x = x; this.y = y; this.z = z; }

		public static Vector3 forward = new Vector3(0, 0, 1);

		public float this[int axis] {
			get { return axis == 0 ? x : axis == 1 ? y : z; }
		}

		public static Vector3 operator +(Vector3 a, Vector3 b){ return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a){ return new Vector3(-a.x, -a.y, -a.z); }
		public static implicit operator Vector3(Vector2 v){ return new Vector3(v.x, v.y, 0); }
	}

	public struct Vector2 {
		public float x, y;

		public Vector2(float x, float y){ this.x = x; this.y = y; }
	}

	public struct Rect {
		public float x, y, width, height;

		public Rect(float x, float y, float width, float height){ this.x = x; this.y = y; this.width = width; this.height = height; }
	}

	public struct Color {
		public float r, g, b, a;

		public Color(float r, float g, float b, float a = 1){ this.r = r; this.g = g; this.b = b; this.a = a; }

		public static Color white = new Color(1, 1, 1);
		public static Color black = new Color(0, 0, 0);
		public static Color red = new Color(1, 0, 0);
		public static Color green = new Color(0, 1, 0);
		public static Color blue = new Color(0, 0, 1);
		public static Color yellow = new Color(1, 0.92f, 0.016f);
		public static Color cyan = new Color(0, 1, 1);
		public static Color gray = new Color(0.5f, 0.5f, 0.5f);
		public static Color clear = new Color(0, 0, 0, 0);

		public static Color operator /(Color c, float d){ return new Color(c.r / d, c.g / d, c.b / d, c.a / d); }
		/// <summary>
		/// Exact here. Unity's Color == allows a tiny difference, so colours reached by arithmetic
		/// can match there and not here.
		/// </summary>
		public static bool operator ==(Color p, Color q){ return p.r == q.r && p.g == q.g && p.b == q.b && p.a == q.a; }
		public static bool operator !=(Color p, Color q){ return !(p == q); }
	}

	public static class Mathf {
		public static float Floor(float f){ return (float)System.Math.Floor(f); }
		public static float Clamp01(float f){ return f < 0 ? 0 : f > 1 ? 1 : f; }
		public static float Lerp(float a, float b, float t){ return a + (b - a) * Clamp01(t); }
		public static float Sign(float f){ return f >= 0 ? 1 : -1; }
		public static int RoundToInt(float f){ return (int)System.Math.Round(f); }

		public static float MoveTowards(float current, float target, float max_delta){
			if( System.Math.Abs(target - current) <= max_delta ){ return target; }
			return current + Sign(target - current) * max_delta;
		}
	}

	public static class Random {
		static System.Random source = new System.Random();

		public static float Range(float min, float max){ return min + (float)source.NextDouble() * (max - min); }
		public static int Range(int min, int max){ return max > min ? source.Next(min, max) : min; }
	}

	public static class Time {
		/// <summary>
		/// Every frame lasts exactly 1/64 s, and timeScale changes nothing. In Unity, deltaTime
		/// varies from frame to frame and is scaled by timeScale.
		/// </summary>
		public static float deltaTime = 1 / 64f;
		public static float timeScale = 1;
		public static float time;
		public static int frameCount;
	}

	public static class Screen {
		public static int width;
		public static int height;
	}

	public static class PlayerPrefs {
		/// <summary>
		/// Values live in memory only for this process. Unity writes them to storage that outlasts
		/// the run.
		/// </summary>
		public static Dictionary<string, int> ints = new Dictionary<string, int>();
		public static Dictionary<string, float> floats = new Dictionary<string, float>();

		public static int GetInt(string key){ return ints.GetValueOrDefault(key); }
		public static void SetInt(string key, int value){ ints[key] = value; }
		public static float GetFloat(string key){ return floats.GetValueOrDefault(key); }
		public static void SetFloat(string key, float value){ floats[key] = value; }
	}

	public static class Debug {
		public static void Log(object message){ System.Console.WriteLine(message); }
		public static void LogError(object message){ System.Console.WriteLine("error: " + message); }
	}

	public enum KeyCode { None, Escape }

	public enum TouchPhase { Began }

	public struct Touch {
		public TouchPhase phase;
		public Vector2 position;
		public int fingerId;
	}

	// What the host hands in for one frame: a mouse press, a touch that begins, or a key press.
	public static class Input {
		public static bool mouse_down;
		public static Vector3 mousePosition;
		public static List<Touch> touches = new List<Touch>();
		public static KeyCode key;

		public static int touchCount {
			get { return touches.Count; }
		}

		public static bool GetMouseButtonDown(int button){ return button == 0 && mouse_down; }
		public static Touch GetTouch(int index){ return touches[index]; }
		public static bool GetKeyDown(KeyCode code){ return key == code; }

		internal static void Clear(){
			mouse_down = false;
			touches.Clear();
			key = KeyCode.None;
		}
	}
}
