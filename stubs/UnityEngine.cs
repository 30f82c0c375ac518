// Stand-in for the Unity engine: only the members that src/ calls, and Engine, the host's part (the scene,
// a frame, taps). It draws and plays nothing; its only physics is the trigger overlap of box colliders.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public static class Engine {
		public static List<GameObject> scene = new List<GameObject>();
		internal static List<IEnumerator> coroutines = new List<IEnumerator>();
		internal static Dictionary<GameObject, float> destroys = new Dictionary<GameObject, float>();
		static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

		// One frame of dt seconds, as Unity runs it; tap: the screen is tapped in it.
		public static void Frame (bool tap = false, float dt = 1 / 60f) {
			Time.deltaTime = dt * Time.timeScale;
			Time.time += Time.deltaTime;
			Time.realtimeSinceStartup += dt;
			Input.tap = tap;
			foreach (MonoBehaviour b in Running<MonoBehaviour>()) if (!b.started) { b.started = true; Call(b, "Start"); }
			foreach (MonoBehaviour b in Running<MonoBehaviour>()) if (b.started) Call(b, "Update");
			List<BoxCollider2D> boxes = Running<BoxCollider2D>();
			var now = new HashSet<(Collider2D, Collider2D)>();
			for (int i = 0; i < boxes.Count; i++)
				for (int j = i + 1; j < boxes.Count; j++)
					if (Overlap(boxes[i], boxes[j])) now.Add((boxes[i], boxes[j]));
			// Every newly overlapping pair of enabled box colliders sends OnTriggerEnter2D to both
			// objects. Unlike Unity, no Rigidbody2D or isTrigger is needed, and no stay or exit
			// messages follow.
			foreach (var (a, b) in now.Except(touching)) {
				a.gameObject.SendMessage("OnTriggerEnter2D", b);
				b.gameObject.SendMessage("OnTriggerEnter2D", a);
			}
			touching = now;
			foreach (MonoBehaviour b in Running<MonoBehaviour>()) if (b.started) Call(b, "OnGUI");
			// Each coroutine moves one step per frame whatever it yielded, so a WWW or
			// WaitForEndOfFrame waits one frame. Unity instead waits on what was yielded.
			foreach (IEnumerator c in coroutines.ToList()) if (!c.MoveNext()) coroutines.Remove(c);
			foreach (GameObject g in destroys.Where(d => d.Value <= Time.time).Select(d => d.Key).ToList()) {
				destroys.Remove(g);
				// Only that object leaves the scene and its children stay, whereas Unity destroys
				// them with it.
				if (scene.Remove(g)) g.SendMessage("OnDestroy");
			}
		}

		// Before the host builds the next level: all but what DontDestroyOnLoad kept is gone.
		public static void Load () {
			scene.RemoveAll(g => !g.kept);
			Application.levelRequested = null;
		}

		// A new start: no scene, time, prefs or pending work.
		public static void Reset () {
			Load();
			scene.Clear();
			coroutines.Clear();
			destroys.Clear();
			PlayerPrefs.prefs.Clear();
			Time.time = Time.realtimeSinceStartup = 0;
			Time.timeScale = 1;
			Random.rng = new System.Random(0);
		}

		static List<T> Running<T> () where T : Behaviour =>
			scene.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).Where(b => b.enabled).ToList();

		static bool Overlap (BoxCollider2D a, BoxCollider2D b) {
			Vector3 p = a.transform.position, q = b.transform.position;
			// Box sizes are used unscaled, unlike Unity, where the transform's scale resizes the
			// collider.
			return Math.Abs(p.x - q.x) * 2 < a.size.x + b.size.x && Math.Abs(p.y - q.y) * 2 < a.size.y + b.size.y;
		}

		internal static object Call (object target, string name, object arg = null) {
			MethodInfo m = target.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			return m?.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { arg });
		}
	}

	public class Object {
		public string name;

		public static Object Instantiate (Object original, Vector3 position, Quaternion rotation) {
			GameObject g = (GameObject)original, copy = new GameObject(g.name) { tag = g.tag };
			copy.transform.position = position;
			// Only the object's own components are copied, not its children, while Unity clones
			// the whole hierarchy.
			foreach (Component c in g.components) copy.Add((Component)c.MemberwiseClone());
			return copy;
		}

		/// <summary>
		/// The target is cast to GameObject, so destroying a component throws here, while Unity
		/// removes just that component.
		/// </summary>
		public static void Destroy (Object obj, float t = 0) => Engine.destroys[(GameObject)obj] = Time.time + t;

		public static void DontDestroyOnLoad (Object target) => (target as GameObject ?? ((Component)target).gameObject).kept = true;
	}

	public class GameObject : Object {
		public string tag = "Untagged";
		public bool activeSelf = true;
		public Transform transform;
		internal bool kept;
		internal List<Component> components = new List<Component>();

		public GameObject (string name = "") {
			this.name = name;
			transform = new Transform { gameObject = this };
			Engine.scene.Add(this);
		}

		public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
		public AudioSource audio => GetComponent<AudioSource>();
		public void SetActive (bool value) => activeSelf = value;
		public T GetComponent<T> () where T : Component => components.OfType<T>().FirstOrDefault();

		public T GetComponentInChildren<T> () where T : Component =>
			GetComponent<T>() ?? transform.Children().Select(c => c.gameObject.GetComponentInChildren<T>()).FirstOrDefault(c => c != null);

		public T AddComponent<T> () where T : Component, new() => (T)Add(new T());

		public Component AddComponent (string className) =>
			Add((Component)Activator.CreateInstance(AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(className)).First(t => t != null)));

		// Calls the method of that name on every script of this object, as Unity does.
		public void SendMessage (string methodName, object value = null) {
			foreach (Component c in components.ToList()) Engine.Call(c, methodName, value);
		}

		internal Component Add (Component c) {
			c.gameObject = this;
			if (c is MonoBehaviour b) b.started = false;
			components.Add(c);
			if (Engine.scene.Contains(this)) Engine.Call(c, "Awake");
			return c;
		}
	}

	public class Component : Object {
		public GameObject gameObject;
		public Transform transform => gameObject.transform;
		public string tag => gameObject.tag;
		public AudioSource audio => GetComponent<AudioSource>();
		public Renderer renderer => GetComponent<Renderer>();
		public T GetComponent<T> () where T : Component => gameObject.GetComponent<T>();
		public T GetComponentInChildren<T> () where T : Component => gameObject.GetComponentInChildren<T>();
	}

	public class Transform : Component {
		public Vector3 position, localScale = new Vector3(1, 1, 1);
		public Transform parent;
		public int childCount => Children().Count;
		public Transform GetChild (int index) => Children()[index];
		internal List<Transform> Children () => Engine.scene.Where(g => g.transform.parent == this).Select(g => g.transform).ToList();
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		internal bool started;

		// Runs the coroutine to its first yield; the rest goes on at the end of each frame.
		public void StartCoroutine (string methodName) {
			IEnumerator e = (IEnumerator)Engine.Call(this, methodName);
			if (e.MoveNext()) Engine.coroutines.Add(e);
		}
	}

	public class Camera : Behaviour {
		public float orthographicSize = 5, aspect = 16 / 9f;
		public static Camera main => Engine.scene.FirstOrDefault(g => g.tag == "MainCamera")?.GetComponent<Camera>();
	}

	public class Renderer : Component {
		// Inside the main camera's view width.
		public bool isVisible => Math.Abs(transform.position.x - Camera.main.transform.position.x) <= Camera.main.orthographicSize * Camera.main.aspect;
	}

	public class SpriteRenderer : Renderer {
		public Sprite sprite;
	}

	public class Sprite : Object {
		public Rect textureRect;
	}

	public class Collider2D : Behaviour { }

	public class BoxCollider2D : Collider2D {
		public Vector2 size = new Vector2(1, 1);
	}

	public class Animation : Behaviour {
		public bool isPlaying;
		public void Play (string animation) => isPlaying = true;
	}

	public class AudioSource : Behaviour {
		public AudioClip clip;
		public void Play () { }
		public void PlayOneShot (AudioClip clip) { }
	}

	public class AudioClip : Object {
		public bool isReadyToPlay = true;
	}

	public class Texture : Object { }

	public class GUIStyle { }

	public class WaitForEndOfFrame { }

	// The engine's web request. There is no network here: it keeps its url and completes at once without error.
	public class WWW {
		public string url, error;
		public WWW (string url) => this.url = url;
	}

	public struct Vector2 {
		public float x, y;
		public Vector2 (float x, float y) { this.x = x; this.y = y; }
		public static implicit operator Vector3 (Vector2 v) => new Vector3(v.x, v.y, 0);
		public static implicit operator Vector2 (Vector3 v) => new Vector2(v.x, v.y);
	}

	public struct Vector3 {
		public float x, y, z;
		public Vector3 (float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
	}

	public struct Quaternion {
		public static Quaternion identity;
	}

	public struct Rect {
		public float x, y, width, height;
		public Rect (float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
	}

	public static class Mathf {
		public static float Sqrt (float f) => MathF.Sqrt(f);
	}

	public static class Random {
		internal static System.Random rng = new System.Random(0);
		public static int Range (int min, int max) => rng.Next(min, max);
	}

	public static class Time {
		public static float time, deltaTime, realtimeSinceStartup, timeScale = 1;
	}

	public static class Input {
		internal static bool tap;
		/// <summary>
		/// The button number is ignored, so a tap counts as every button; Unity tells buttons
		/// apart.
		/// </summary>
		public static bool GetMouseButtonDown (int button) => tap;
	}

	public static class PlayerPrefs {
		/// <summary>
		/// Prefs are kept in memory for this process only, while Unity saves them to disk.
		/// </summary>
		internal static Dictionary<string, int> prefs = new Dictionary<string, int>();
		public static int GetInt (string key, int defaultValue = 0) => prefs.TryGetValue(key, out int v) ? v : defaultValue;
		public static void SetInt (string key, int value) => prefs[key] = value;
	}

	public static class Application {
		// The level last asked for, until the host loads it.
		public static string levelRequested;
		public static void LoadLevel (int index) => levelRequested = "" + index;
		public static void LoadLevel (string name) => levelRequested = name;
	}

	public static class Debug {
		public static void Log (object message) => Console.WriteLine(message);
		public static void LogError (object message) => Console.WriteLine("Error: " + message);
	}

	public static class GUI {
		// What the last label drew.
		public static string lastLabel;
		public static void Label (Rect position, string text, GUIStyle style) => lastLabel = text;
	}
}
