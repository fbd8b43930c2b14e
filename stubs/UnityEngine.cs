// Stand-in for the Unity engine (namespaces UnityEngine and UnityEngine.SocialPlatforms): only the types and
// members that the game's scripts use, plus the small frame loop (Engine) that the host drives. It renders
// nothing: once a scene has started, each change a player would notice is written as a line on the console.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
	// The host's side: scenes built by name, frames at real pace, a tapped object and a key held for a frame.
	public static class Engine
	{
		public static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		public static KeyCode heldKey;
		public static bool quit;
		internal static List<GameObject> objects = new List<GameObject>();
		internal static string nextScene;
		static string tapped;
		static bool building;
		static System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();

		public static void Say(string line) { if (!building) Console.WriteLine(line); }

		public static void Load(string name)
		{
			objects.Clear();
			building = true;
			scenes[name]();
			building = false;
			Say("scene " + name + " loaded");
			foreach (var go in objects.ToList()) if (go.transform.parent == null) Wake(go);
		}

		internal static void Wake(GameObject go)
		{
			if (building || !go.activeInHierarchy) return;
			foreach (var b in go.Behaviours()) if (!b.awake) { b.awake = true; b.Call("Awake"); }
			foreach (var child in go.transform.children.ToList()) Wake(child.gameObject);
		}

		// The touch reaches the object's enabled collider, unless the object or a parent is scaled to nothing.
		public static void Tap(string name) { tapped = name; Frame(); }

		public static void Run(float seconds)
		{
			double end = clock.Elapsed.TotalSeconds + seconds;
			while (!quit && clock.Elapsed.TotalSeconds < end) Frame();
		}

		public static void Frame()
		{
			System.Threading.Thread.Sleep(10);
			float now = (float)clock.Elapsed.TotalSeconds;
			Time.deltaTime = now - Time.time;
			Time.time = now;
			var live = objects.Where(o => o.activeInHierarchy).SelectMany(o => o.Behaviours()).Where(b => b.enabled).ToList();
			foreach (var b in live) if (!b.started) { b.started = true; b.Call("Start"); }
			if (tapped != null) Touch(tapped);
			tapped = null;
			foreach (var b in live) b.Call("Update");
			foreach (var b in live) foreach (var c in b.coroutines.ToList()) if (Time.time > c.resume) c.Step(b);
			heldKey = KeyCode.None;
			if (nextScene != null) { string scene = nextScene; nextScene = null; Load(scene); }
		}

		static void Touch(string name)
		{
			var go = GameObject.Find(name);
			var collider = go == null ? null : go.GetComponent<Collider>();
			bool seen = collider != null && collider.enabled;
			for (var t = go == null ? null : go.transform; seen && t != null; t = t.parent) seen = t.localScale.x != 0;
			if (!seen) { Say("nothing to tap at " + name); return; }
			go.SendMessage("OnMouseDown");
			go.SendMessage("OnMouseUp");
		}
	}

	public class GameObject
	{
		public string name;
		public string tag = "Untagged";
		public Transform transform;
		internal List<Component> components = new List<Component>();

		public GameObject(string name)
		{
			this.name = name;
			transform = AddComponent<Transform>();
			Engine.objects.Add(this);
		}

		public bool activeSelf { get; private set; } = true;
		public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(Type type)
		{
			var c = (Component)Activator.CreateInstance(type);
			c.gameObject = this;
			components.Add(c);
			return c;
		}
		public T GetComponent<T>() where T : class => components.OfType<T>().FirstOrDefault();
		internal List<MonoBehaviour> Behaviours() => components.OfType<MonoBehaviour>().ToList();

		public void SetActive(bool value)
		{
			if (activeSelf == value) return;
			activeSelf = value;
			Engine.Say(name + (value ? " shown" : " hidden"));
			if (value) Engine.Wake(this);
		}

		// Reaches private methods too, drops the value for a method that takes none, and runs a coroutine.
		public void SendMessage(string methodName, object value = null)
		{
			// A method name that no behaviour has is ignored silently here, whereas Unity's
			// SendMessage by default logs an error when there is no receiver.
			foreach (var b in Behaviours()) if (b.Call(methodName, value) is IEnumerator routine) b.StartCoroutine(routine);
		}

		// An active object by name, or by a path such as "level1/endpos".
		public static GameObject Find(string name)
		{
			string[] path = name.Split(new[] { '/' }, 2);
			foreach (var go in Engine.objects)
			{
				if (go.name != path[0] || !go.activeInHierarchy) continue;
				var t = path.Length == 1 ? go.transform : go.transform.FindChild(path[1]);
				if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
			}
			return null;
		}
	}

	public class Component
	{
		public GameObject gameObject;
		public Transform transform => gameObject.transform;
		public string name => gameObject.name;
		public string tag => gameObject.tag;
		public T GetComponent<T>() where T : class => gameObject.GetComponent<T>();
		/// <summary>
		/// Removes the component at once, unlike Unity, whose Destroy takes effect only after the
		/// current Update loop.
		/// </summary>
		public static void Destroy(Component component) => component.gameObject.components.Remove(component);
	}

	public class Transform : Component
	{
		Transform parentTransform;
		internal List<Transform> children = new List<Transform>();
		public Vector3 localPosition, localEulerAngles, localScale = new Vector3(1, 1, 1);

		public Transform parent
		{
			get => parentTransform;
			set { parentTransform?.children.Remove(this); parentTransform = value; value?.children.Add(this); }
		}
		public Vector3 position
		{
			// World position here adds up only the parents' positions and ignores their rotation
			// and scale, unlike Unity, which applies the parent's full transform.
			get => parentTransform == null ? localPosition : parentTransform.position + localPosition;
			set => localPosition = parentTransform == null ? value : value - parentTransform.position;
		}
		// A child by name or path, active or not.
		public Transform FindChild(string name)
		{
			Transform t = this;
			foreach (string part in name.Split('/')) if ((t = t?.children.Find(c => c.name == part)) == null) return null;
			return t;
		}
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awake, started;
		internal List<Coroutine> coroutines = new List<Coroutine>();

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			var c = new Coroutine { routine = routine };
			coroutines.Add(c);
			c.Step(this);
			return c;
		}
		public Coroutine StartCoroutine(string methodName, object value = null) => StartCoroutine((IEnumerator)Call(methodName, value));

		internal object Call(string method, object value = null)
		{
			var m = GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			return m == null ? null : m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value });
		}
	}

	public class Coroutine
	{
		internal IEnumerator routine;
		internal float resume;

		internal void Step(MonoBehaviour owner)
		{
			if (!routine.MoveNext()) { owner.coroutines.Remove(this); return; }
			resume = Time.time + (routine.Current is WaitForSeconds wait ? wait.seconds : 0);
		}
	}

	public class WaitForSeconds
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class Collider : Behaviour { }

	public class Camera : Behaviour
	{
		// The enabled camera tagged MainCamera.
		public static Camera main => Engine.objects.Where(o => o.tag == "MainCamera" && o.activeInHierarchy)
			.Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);
	}

	public class Material
	{
		public string name;
		public Color color;
		public Material(string name) { this.name = name; }
		public void SetColor(string propertyName, Color value) { color = value; }
	}

	public class Renderer : Component
	{
		Material shown;
		bool isEnabled = true;
		public Material material
		{
			get => shown;
			// The getter returns the assigned Material itself, whereas Unity's Renderer.material
			// hands out a per-renderer copy on first access.
			set { if (value != shown) Engine.Say(name + " material " + value.name); shown = value; }
		}
		public bool enabled
		{
			get => isEnabled;
			set { if (value != isEnabled) Engine.Say(name + (value ? " shown" : " hidden")); isEnabled = value; }
		}
	}

	public class MeshRenderer : Renderer { }

	public class TextMesh : Component
	{
		string shown = "";
		public string text
		{
			get => shown;
			set { if (value != shown) Engine.Say(name + ": " + value.Replace('\n', ' ')); shown = value; }
		}
	}

	public class AudioSource : Behaviour
	{
		public bool mute;
		public void Play() => Engine.Say("sound " + name + (mute || AudioListener.volume == 0 ? " (muted)" : ""));
		public void Stop() => Engine.Say("sound " + name + " stopped");
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
	}

	public struct Color
	{
		public float r, g, b;
		public Color(float r, float g, float b) { this.r = r; this.g = g; this.b = b; }
	}

	public enum KeyCode { None, Escape }
	public enum RuntimePlatform { Android }

	/// <summary>
	/// Nothing here reads timeScale: time and deltaTime follow the real clock whatever its value,
	/// unlike Unity, where both scale with it.
	/// </summary>
	public static class Time { public static float timeScale = 1, deltaTime, time; }
	public static class Screen { public static int sleepTimeout; }
	public static class SleepTimeout { public const int NeverSleep = -1; }
	public static class AudioListener { public static float volume = 1; }
	public static class Debug { public static void Log(object message) => Engine.Say(message.ToString()); }

	public static class Input
	{
		public static bool multiTouchEnabled;
		public static bool GetKey(KeyCode key) => key == Engine.heldKey;
	}

	public static class RenderSettings
	{
		static Material sky;
		public static Material skybox { get => sky; set { sky = value; Engine.Say("skybox " + value.name); } }
	}

	public static class Application
	{
		/// <summary>
		/// Always reports Android, unlike Unity, which reports the platform actually running.
		/// </summary>
		public static RuntimePlatform platform = RuntimePlatform.Android;
		public static void LoadLevel(string name) => Engine.nextScene = name;
		public static void OpenURL(string url) => Engine.Say("open URL " + url);
		public static void Quit() { Engine.Say("quit"); Engine.quit = true; }
	}

	// Kept in memory for the run.
	public static class PlayerPrefs
	{
		static Dictionary<string, object> prefs = new Dictionary<string, object>();
		public static bool HasKey(string key) => prefs.ContainsKey(key);
		public static int GetInt(string key) => prefs.TryGetValue(key, out var v) && v is int i ? i : 0;
		public static void SetInt(string key, int value) => prefs[key] = value;
		public static string GetString(string key, string defaultValue = "") => prefs.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
		public static void SetString(string key, string value) => prefs[key] = value;
		public static void DeleteAll() => prefs.Clear();
	}

	// The social platform in use, set by the service that activates itself.
	public static class Social
	{
		public static ISocialPlatform Active;
		public static ILocalUser localUser => Active.localUser;
		public static void ReportScore(long score, string board, Action<bool> callback) => Active.ReportScore(score, board, callback);
	}
}

namespace UnityEngine.SocialPlatforms
{
	public interface ISocialPlatform
	{
		ILocalUser localUser { get; }
		void ReportScore(long score, string board, Action<bool> callback);
	}

	public interface ILocalUser
	{
		string userName { get; }
		string id { get; }
		bool underage { get; }
		void Authenticate(Action<bool> callback);
	}
}
