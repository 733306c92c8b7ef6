// A plain stand-in for the Unity engine (UnityEngine, UnityEngine.UI, UnityEngine.SceneManagement), not the
// engine: only the members that the game's scripts, the console example and the tests call. The host
// registers scenes with SceneManager.RegisterScene, sets Input.touches and runs each frame with Engine.RunFrame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public struct Vector2 {
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
	}

	public struct Vector3 {
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
	}

	public struct Quaternion {
		public static Quaternion identity => new Quaternion();
	}

	public struct Color {
		public float r, g, b, a;
		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
	}

	public static class Mathf {
		public static float Round(float f) => (float)Math.Round(f);
		public static float Floor(float f) => (float)Math.Floor(f);
		public static int FloorToInt(float f) => (int)Math.Floor(f);
	}

	public static class Random {
		static System.Random rng = new System.Random();
		public static void InitState(int seed) { rng = new System.Random(seed); }
		// Both ends included.
		public static float Range(float min, float max) => min + (max - min) * rng.Next(16777217) / 16777216f;
	}

	public static class Time {
		public static float timeScale = 1f;
	}

	// The engine's log goes to standard error, apart from what the screen shows.
	public static class Debug {
		public static void Log(object message) { Console.Error.WriteLine(message); }
	}

	public enum RuntimePlatform { LinuxPlayer, Android, IPhonePlayer }

	public static class Application {
		public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
	}

	public class SerializeField : Attribute { }

	public static class PlayerPrefs {
		static Dictionary<string, int> ints = new Dictionary<string, int>();
		public static int GetInt(string key) => ints.TryGetValue(key, out int value) ? value : 0;
		public static void SetInt(string key, int value) { ints[key] = value; }
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch {
		public Vector2 position;
		public TouchPhase phase;
	}

	public static class Input {
		public static Touch[] touches = new Touch[0];
		public static int touchCount => touches.Length;
	}

	// A portrait screen of 500×700 pixels, 100 pixels to a world unit, the world's origin at its centre.
	public class Camera {
		public static Camera main { get; } = new Camera();
		public Vector3 ScreenToWorldPoint(Vector3 p) => new Vector3((p.x - 250f) / 100f, (p.y - 350f) / 100f, p.z);
	}

	public class Object {
		public string name;

		// A copy of the prefab, its components and its children, active, at that position.
		public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation) {
			GameObject copy = new GameObject(original.name);
			copy.transform.position = position;
			foreach (Component component in original.components) {
				copy.Attach((Component)component.MemberwiseClone());
			}
			foreach (Transform child in original.transform.children) {
				Instantiate(child.gameObject, child.position, rotation).transform.parent = copy.transform;
			}
			return copy;
		}

		public static void Destroy(GameObject obj) {
			if (obj == null) return;
			Engine.objects.Remove(obj);
			foreach (Transform child in obj.transform.children) Destroy(child.gameObject);
		}

		// The components of type T on the active objects of the loaded scene.
		public static T[] FindObjectsOfType<T>() =>
			Engine.objects.Where(o => o.activeSelf).SelectMany(o => o.components.OfType<T>()).ToArray();
	}

	public class GameObject : Object {
		internal List<Component> components = new List<Component>();
		public Transform transform;
		public bool activeSelf { get; private set; } = true;

		public GameObject(string name) {
			this.name = name;
			transform = new Transform { gameObject = this };
			Engine.objects.Add(this);
		}

		public void SetActive(bool value) { activeSelf = value; }
		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
		public T AddComponent<T>() where T : Component, new() => (T)Attach(new T());

		internal Component Attach(Component component) {
			component.gameObject = this;
			components.Add(component);
			return component;
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public T GetComponent<T>() => gameObject.GetComponent<T>();
	}

	public class Transform : Component {
		public Vector3 position;
		public Vector3 eulerAngles;
		internal List<Transform> children = new List<Transform>();
		public Transform parent { set { value.children.Add(this); } }

		public Transform Find(string name) => children.FirstOrDefault(child => child.gameObject.name == name);
		public void Rotate(Vector3 euler) {
			eulerAngles = new Vector3(eulerAngles.x + euler.x, eulerAngles.y + euler.y, eulerAngles.z + euler.z);
		}
	}

	public class SpriteRenderer : Component {
		public Color color;
	}

	public class MonoBehaviour : Component {
		internal bool started;

		public static void print(object message) { Debug.Log(message); }

		// Runs the routine up to its first yield; Engine.RunFrame resumes it once a frame.
		public void StartCoroutine(IEnumerator routine) {
			if (routine.MoveNext()) Engine.coroutines.Add(routine);
		}

		internal void Call(string method) {
			GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public)?.Invoke(this, null);
		}
	}

	// The engine's frame loop, run by the host: one call is one frame of the loaded scene.
	public static class Engine {
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<IEnumerator> coroutines = new List<IEnumerator>();

		public static void RunFrame() {
			List<IEnumerator> waiting = coroutines.ToList();
			MonoBehaviour[] fresh = Object.FindObjectsOfType<MonoBehaviour>().Where(b => !b.started).ToArray();
			foreach (MonoBehaviour behaviour in fresh) behaviour.Call("Awake");
			foreach (MonoBehaviour behaviour in fresh) {
				behaviour.started = true;
				behaviour.Call("Start");
			}
			foreach (MonoBehaviour behaviour in Object.FindObjectsOfType<MonoBehaviour>().Where(b => b.started)) {
				behaviour.Call("Update");
			}
			foreach (IEnumerator routine in waiting) {
				if (!routine.MoveNext()) coroutines.Remove(routine);
			}
		}
	}
}

namespace UnityEngine.UI {
	public class Text : Component {
		public string text;
	}
}

namespace UnityEngine.SceneManagement {
	public struct Scene {
		public string name;
	}

	public static class SceneManager {
		static Dictionary<string, Action> builders = new Dictionary<string, Action>();
		static Scene active;

		// The host's part: the code that builds the objects that the scene's file would hold.
		public static void RegisterScene(string name, Action build) { builders[name] = build; }
		public static Scene GetActiveScene() => active;

		// The current scene's objects go; a name that nothing registered leaves an empty scene.
		public static void LoadScene(string sceneName) {
			Engine.objects.Clear();
			Engine.coroutines.Clear();
			active = new Scene { name = sceneName };
			if (builders.TryGetValue(sceneName, out Action build)) build();
		}
	}
}
