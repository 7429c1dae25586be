// Stand-in for the Unity 4 engine (namespace UnityEngine): the members the game calls, with no
// renderer, physics or audio. It keeps the scene graph and runs the MonoBehaviour lifecycle,
// coroutines, Invoke and tweens frame by frame; Host is the player's part (frames, input, levels,
// quit, a text dump of the scene), used by example/ and the tests.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.Loader;
using System.Text;
using DG.Tweening;

namespace UnityEngine
{
	public class Object
	{
		private string _name;
		public virtual string name { get { return _name; } set { _name = value; } }

		public static void Destroy(Object obj) { Host.doomed.Add(obj); }
		public static Object Instantiate(Object original) { return Host.Instantiate(original); }
		public static T[] FindObjectsOfType<T>() where T : Object { return Host.Live().SelectMany(go => go.components).OfType<T>().ToArray(); }
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool destroyed;
		public string tag = "Untagged";

		public GameObject(string name = "GameObject")
		{
			this.name = name;
			Host.objects.Add(this);
			transform = new Transform { gameObject = this };
			components.Add(transform);
		}

		public bool activeSelf { get; internal set; } = true;
		public bool activeInHierarchy { get { return activeSelf && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
		public Transform transform { get; private set; }
		public GameObject gameObject { get { return this; } }

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type type)
		{
			foreach (RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(required.type) == null) AddComponent(required.type);
			Component component = (Component)Activator.CreateInstance(type);
			component.gameObject = this;
			components.Add(component);
			if (activeInHierarchy) Host.Wake(component);
			return component;
		}

		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }
		public Component GetComponent(Type type) { return components.FirstOrDefault(type.IsInstanceOfType); }

		public void SetActive(bool value)
		{
			bool was = activeInHierarchy;
			activeSelf = value;
			if (was != activeInHierarchy) Host.Activate(this, value);
		}

		public void SendMessage(string methodName, object value = null)
		{
			bool received = false;
			foreach (Component component in components.ToArray())
				received |= Host.Call(component, methodName, value);
			if (!received) Console.Error.WriteLine("SendMessage " + methodName + " has no receiver!");
		}

		public static GameObject Find(string name) { return Host.Live().FirstOrDefault(go => go.name == name); }
		public static GameObject[] FindGameObjectsWithTag(string tag) { return Host.Live().Where(go => go.tag == tag).ToArray(); }
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

		public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }
		public T GetComponentInChildren<T>() where T : Component { return GetComponentsInChildren<T>().FirstOrDefault(); }
		public T[] GetComponentsInChildren<T>() where T : Component { return Tree(gameObject).SelectMany(go => go.components).OfType<T>().ToArray(); }

		private static IEnumerable<GameObject> Tree(GameObject go)
		{
			if (!go.activeInHierarchy) return Enumerable.Empty<GameObject>();
			return new[] { go }.Concat(go.transform.children.SelectMany(child => Tree(child.gameObject)));
		}

		// What the host's dump shows of this component, or null.
		internal virtual string Describe() { return null; }
	}

	public class Behaviour : Component
	{
		private bool _enabled = true;

		public bool enabled
		{
			get { return _enabled; }
			set
			{
				if (_enabled == value) return;
				_enabled = value;
				MonoBehaviour script = this as MonoBehaviour;
				if (script == null || !script.awoken) return;
				if (value) Host.Wake(script);
				else Host.Disable(script);
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, onEnabled, started;

		public Coroutine StartCoroutine(IEnumerator routine) { return Host.StartCoroutine(this, routine); }
		public void Invoke(string methodName, float time) { Host.invokes.Add(Tuple.Create(this, methodName, Time.time + time)); }
	}

	public class Transform : Component, IEnumerable
	{
		internal readonly List<Transform> children = new List<Transform>();
		private Transform _parent;
		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;
		public Quaternion localRotation = Quaternion.Euler(0, 0, 0);

		/// <summary>
		/// Unlike in Unity, the world position is only the sum of the local positions up the tree.
		/// A parent's rotation and scale are ignored, so localScale and localRotation change no
		/// position here.
		/// </summary>
		public Vector3 position
		{
			get { return _parent == null ? localPosition : _parent.position + localPosition; }
			set { localPosition = _parent == null ? value : value - _parent.position; }
		}

		public Transform parent
		{
			get { return _parent; }
			set
			{
				Vector3 world = position;
				bool was = gameObject.activeInHierarchy;
				if (_parent != null) _parent.children.Remove(this);
				_parent = value;
				if (value != null) value.children.Add(this);
				position = world;
				if (was != gameObject.activeInHierarchy) Host.Activate(gameObject, !was);
			}
		}

		/// <summary>
		/// Unity's Find and FindChild also take a path such as "a/b"; this one matches only a
		/// direct child's name.
		/// </summary>
		public Transform FindChild(string name) { return children.FirstOrDefault(child => child.name == name); }
		public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }
	}

	public class Renderer : Component
	{
		/// <summary>
		/// No renderer draws anything here: enabled and any texture offset only show up in
		/// Host.Dump.
		/// </summary>
		public bool enabled = true;
		public Material material = new Material();

		internal override string Describe()
		{
			return string.Concat(material.offsets.Select(pair => "offset " + pair.Key + " " + pair.Value + " ")) + "renderer " + (enabled ? "on" : "off");
		}
	}

	public class Material : Object
	{
		internal readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
		public void SetTextureOffset(string propertyName, Vector2 offset) { offsets[propertyName] = offset; }
	}

	public class Camera : Behaviour
	{
		/// <summary>
		/// Unity's default camera is perspective with an orthographic size of 5. This one always
		/// maps as orthographic with one world unit a pixel, which gives a size of 480 on the
		/// 960-high default screen.
		/// </summary>
		public float orthographicSize = Screen.height / 2f;

		public static Camera main { get { return FindObjectsOfType<Camera>().FirstOrDefault(camera => camera.enabled && camera.gameObject.tag == "MainCamera"); } }

		public Vector3 ScreenToWorldPoint(Vector3 point)
		{
			float unit = 2 * orthographicSize / Screen.height;
			Vector3 at = transform.position;
			// With the main camera at (0, 0, -10) on the default screen, ScreenToWorldPoint(0, 0,
			// 0) gives (-320, -480, -10). Camera rotation is ignored, which Unity would honour.
			return new Vector3(at.x + (point.x - Screen.width / 2f) * unit, at.y + (point.y - Screen.height / 2f) * unit, at.z + point.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 point)
		{
			float unit = 2 * orthographicSize / Screen.height;
			Vector3 at = transform.position;
			return new Vector3((point.x - at.x) / unit + Screen.width / 2f, (point.y - at.y) / unit + Screen.height / 2f, point.z - at.z);
		}
	}

	public static class Screen
	{
		/// <summary>
		/// The screen size stays 640 by 960 until Host.SetScreen changes it; Unity reads it from
		/// the display.
		/// </summary>
		public static int width { get; internal set; } = 640;
		public static int height { get; internal set; } = 960;
	}

	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float time { get; internal set; }
		public static float timeSinceLevelLoad { get; internal set; }
		public static float timeScale = 1f;
	}

	/// <summary>
	/// Only two key codes exist here; Unity's KeyCode names every key.
	/// </summary>
	public enum KeyCode { None, Escape }

	public struct Touch { }

	public static class Input
	{
		internal static readonly List<Action> queue = new List<Action>();
		internal static bool down, up;
		internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();

		public static Vector3 mousePosition { get; internal set; }
		/// <summary>
		/// Only button 0 ever reads as down or up, and only in the frame its queued press or
		/// release is applied; Unity also reports the other buttons.
		/// </summary>
		public static bool GetMouseButtonDown(int button) { return button == 0 && down; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && up; }
		public static bool GetKeyDown(KeyCode key) { return keys.Contains(key); }
	}

	public static class Random
	{
		private static readonly System.Random _random = new System.Random();

		public static float Range(float min, float max) { return min + (max - min) * _random.Next(0x1000001) / 0x1000000; }
		public static int Range(int min, int max) { return min < max ? _random.Next(min, max) : min; }
	}

	public static class Mathf
	{
		public static float Abs(float value) { return Math.Abs(value); }
		public static float Min(float a, float b) { return Math.Min(a, b); }
		public static float Max(float a, float b) { return Math.Max(a, b); }
	}

	public static class Debug
	{
		/// <summary>
		/// Unity's isDebugBuild depends on the build; here it is always true, and Log writes to
		/// standard output instead of the engine's log.
		/// </summary>
		public static bool isDebugBuild { get { return true; } }
		public static void Log(object message) { Console.WriteLine(message); }
	}

	public struct Vector2
	{
		public float x, y;

		public Vector2(float x, float y) { this.x = x; this.y = y; }

		public static Vector2 zero { get { return new Vector2(0, 0); } }
		public float magnitude { get { return (float)Math.Sqrt(x * x + y * y); } }

		public void Set(float newX, float newY) { x = newX; y = newY; }

		public void Normalize()
		{
			float length = magnitude;
			this = length > 1E-05f ? new Vector2(x / length, y / length) : zero;
		}

		public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.x - b.x, a.y - b.y); }
		public static Vector2 operator /(Vector2 a, float d) { return new Vector2(a.x / d, a.y / d); }
		public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
		public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }
		public override string ToString() { return string.Format("({0:F1}, {1:F1})", x, y); }
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float x, float y, float z = 0) { this.x = x; this.y = y; this.z = z; }

		public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
		public static Vector3 one { get { return new Vector3(1, 1, 1); } }

		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public override string ToString() { return string.Format("({0:F1}, {1:F1}, {2:F1})", x, y, z); }
	}

	public struct Vector4
	{
		public float x, y, z, w;
		public Vector4(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
	}

	public struct Color
	{
		public float r, g, b, a;

		public Color(float r, float g, float b, float a = 1f) { this.r = r; this.g = g; this.b = b; this.a = a; }

		public static Color white { get { return new Color(1, 1, 1); } }
		public override string ToString() { return string.Format("RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a); }
	}

	public struct Quaternion
	{
		public float x, y, z, w;

		// Unity's order: z, then x, then y, in degrees.
		public static Quaternion Euler(float x, float y, float z)
		{
			double hx = x * Math.PI / 360, hy = y * Math.PI / 360, hz = z * Math.PI / 360;
			double cx = Math.Cos(hx), sx = Math.Sin(hx), cy = Math.Cos(hy), sy = Math.Sin(hy), cz = Math.Cos(hz), sz = Math.Sin(hz);
			return new Quaternion
			{
				x = (float)(sx * cy * cz + cx * sy * sz),
				y = (float)(cx * sy * cz - sx * cy * sz),
				z = (float)(cx * cy * sz - sx * sy * cz),
				w = (float)(cx * cy * cz + sx * sy * sz)
			};
		}
	}

	public struct Bounds
	{
		public Vector3 center, size;

		public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }

		public Vector3 min { get { return center - size * 0.5f; } }
		public Vector3 max { get { return center + size * 0.5f; } }
	}

	public struct Rect
	{
		public float x, y, width, height;
		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
	}

	public enum TextureFormat { RGB24 }
	public enum FilterMode { Bilinear }

	public class RenderTexture : Object { }

	public class Texture2D : Object
	{
		private readonly byte[] _pixels;
		public FilterMode filterMode;

		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			this.width = width;
			this.height = height;
			// The format and mipmap arguments are ignored: every texture keeps three bytes a pixel
			// and has no mipmaps.
			_pixels = new byte[width * height * 3];
		}

		public int width { get; private set; }
		public int height { get; private set; }

		// The screen has nothing drawn on it, so what is read is black.
		public void ReadPixels(Rect source, int destX, int destY)
		{
			for (int row = destY; row < Math.Min(height, destY + (int)source.height); row++)
				Array.Clear(_pixels, (row * width + destX) * 3, Math.Max(0, Math.Min(width - destX, (int)source.width)) * 3);
		}

		public void Apply() { }

		public byte[] EncodeToPNG()
		{
			using (MemoryStream png = new MemoryStream())
			{
				new StbImageWriteSharp.ImageWriter().WritePng(_pixels, width, height, StbImageWriteSharp.ColorComponents.RedGreenBlue, png);
				return png.ToArray();
			}
		}
	}

	public class TextAsset : Object
	{
		public string text;
	}

	public static class Resources
	{
		public static Object Load(string path)
		{
			// Unity loads any asset type; here only a .txt file under Resources beside the program
			// is found, and always as a TextAsset.
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
			return File.Exists(file) ? new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file) } : null;
		}
	}

	public static class Application
	{
		public static int loadedLevel { get; internal set; }
		/// <summary>
		/// This is Host.dataPath, the working directory unless it is changed, rather than a per-app
		/// folder.
		/// </summary>
		public static string persistentDataPath { get { return Host.dataPath; } }
		public static void LoadLevel(int index) { Host.levelToLoad = index; }
	}

	// A sign-in service with nobody signed in.
	public static class Social
	{
		public static void ShowAchievementsUI() { Console.WriteLine("Social: no user is signed in, so the achievements are not shown"); }
		public static void ShowLeaderboardUI() { Console.WriteLine("Social: no user is signed in, so the leaderboards are not shown"); }
	}

	public static class AndroidJNIHelper
	{
		// An unmanaged copy: the length as an int32, then the bytes, as the native stand-in reads a byte[].
		public static IntPtr ConvertToJNIArray(byte[] array)
		{
			IntPtr copy = Marshal.AllocHGlobal(4 + array.Length);
			Marshal.WriteInt32(copy, array.Length);
			Marshal.Copy(array, 0, copy + 4, array.Length);
			return copy;
		}
	}

	public class YieldInstruction { }
	public sealed class Coroutine : YieldInstruction { }
	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public readonly Type type;
		public RequireComponent(Type type) { this.type = type; }
	}

	/// <summary>
	/// The player's part: it sets the screen and the data folder, builds levels, steps frames,
	/// queues input, quits and dumps the scene as text.
	/// </summary>
	public static class Host
	{
		private class Routine
		{
			public MonoBehaviour owner;
			public IEnumerator body;
			public object wait;
			public float until;
			public int frame;
		}

		private delegate void SendMessageCallback(string objectName, string methodName, string message);

		[DllImport("jni")]
		private static extern void SetUnitySendMessage(SendMessageCallback callback);

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Object> doomed = new List<Object>();
		internal static readonly List<Tuple<MonoBehaviour, string, float>> invokes = new List<Tuple<MonoBehaviour, string, float>>();
		private static readonly List<Routine> _routines = new List<Routine>();
		private static readonly HashSet<GameObject> _inView = new HashSet<GameObject>();
		private static readonly Dictionary<Tuple<Type, string>, MethodInfo> _methods = new Dictionary<Tuple<Type, string>, MethodInfo>();
		private static readonly SendMessageCallback _sendMessage = UnitySendMessage;
		private static int _frame;
		internal static int levelToLoad = -1;

		/// <summary>The level builders, by index; each builds its scene and activates it.</summary>
		public static readonly List<Action> levels = new List<Action>();
		public static string dataPath = Directory.GetCurrentDirectory();

		static Host()
		{
			// The iOS plug-in is linked into the player there; here it is the same library as the Android one.
			AssemblyLoadContext.Default.ResolvingUnmanagedDll += (assembly, library) =>
				library == "__Internal" ? NativeLibrary.Load(Path.Combine(AppContext.BaseDirectory, "libjni.so")) : IntPtr.Zero;
			SetUnitySendMessage(_sendMessage);
		}

		// What the player exports to plug-ins: Find(object).SendMessage(method, message).
		private static void UnitySendMessage(string objectName, string methodName, string message)
		{
			GameObject target = GameObject.Find(objectName);
			if (target == null) Console.Error.WriteLine("SendMessage: object " + objectName + " not found!");
			else target.SendMessage(methodName, message);
		}

		public static void SetScreen(int width, int height)
		{
			Screen.width = width;
			Screen.height = height;
		}

		/// <summary>Ends whatever runs and loads level 0, as the player does at launch.</summary>
		public static void Start()
		{
			Time.time = 0;
			LoadLevel(0);
		}

		public static void Press(float x, float y) { Input.queue.Add(() => { Input.down = true; Input.mousePosition = new Vector3(x, y); }); }
		public static void Release(float x, float y) { Input.queue.Add(() => { Input.up = true; Input.mousePosition = new Vector3(x, y); }); }
		public static void Key(KeyCode key) { Input.queue.Add(() => Input.keys.Add(key)); }

		/// <summary>A UI button's click: its message goes to the named object during the next frame.</summary>
		public static void Send(string objectName, string methodName) { Input.queue.Add(() => UnitySendMessage(objectName, methodName, null)); }

		public static void Frames(int count, float seconds = 1f / 60f)
		{
			for (int i = 0; i < count; i++) Frame(seconds);
		}

		public static void Frame(float seconds = 1f / 60f)
		{
			_frame++;
			Time.deltaTime = seconds * Time.timeScale;
			Time.time += Time.deltaTime;
			Time.timeSinceLevelLoad += Time.deltaTime;
			Input.down = Input.up = false;
			Input.keys.Clear();

			MonoBehaviour[] scripts = Scripts();
			foreach (MonoBehaviour script in scripts)
			{
				if (!script.started && Running(script))
				{
					script.started = true;
					Call(script, "Start");
				}
			}
			Input.queue.ForEach(action => action());
			Input.queue.Clear();
			// Frame calls neither FixedUpdate nor LateUpdate, both of which Unity calls; of the
			// three, only Update runs here.
			foreach (MonoBehaviour script in scripts)
				if (script.started && Running(script)) Call(script, "Update");

			foreach (var invoke in invokes.Where(invoke => invoke.Item3 <= Time.time).ToArray())
			{
				invokes.Remove(invoke);
				Call(invoke.Item1, invoke.Item2);
			}
			foreach (Routine routine in _routines.ToArray())
				if (!(routine.wait is WaitForEndOfFrame) && routine.frame < _frame && routine.until <= Time.time) Step(routine);

			DOTween.Update(Time.deltaTime, seconds);
			CheckVisibility();

			foreach (Routine routine in _routines.ToArray())
				if (routine.wait is WaitForEndOfFrame) Step(routine);

			foreach (Object obj in doomed.ToArray()) Kill(obj);
			doomed.Clear();
			if (levelToLoad >= 0) LoadLevel(levelToLoad);
		}

		/// <summary>OnApplicationQuit on every script, as the player does when it closes.</summary>
		public static void Quit()
		{
			// Unity follows OnApplicationQuit with OnDisable and OnDestroy as it unloads the
			// scene. Quit stops after OnApplicationQuit and leaves the scene in place.
			foreach (MonoBehaviour script in Scripts()) Call(script, "OnApplicationQuit");
		}

		/// <summary>The scene as text: each active object indented by depth, with what it shows.</summary>
		public static string Dump()
		{
			StringBuilder text = new StringBuilder();
			foreach (GameObject root in objects.Where(go => go.transform.parent == null && go.activeSelf)) Dump(root, 0, text);
			return text.ToString();
		}

		private static void Dump(GameObject go, int depth, StringBuilder text)
		{
			text.Append(new string(' ', depth * 2)).Append(go.name).Append(' ').Append(go.transform.position);
			foreach (string shown in go.components.Select(component => component.Describe()).Where(shown => shown != null))
				text.Append(' ').Append(shown);
			text.AppendLine();
			foreach (Transform child in go.transform.children.Where(child => child.gameObject.activeSelf))
				Dump(child.gameObject, depth + 1, text);
		}

		private static void LoadLevel(int index)
		{
			levelToLoad = -1;
			// Every object is destroyed, since DontDestroyOnLoad does not exist here; static
			// fields keep their values across the load.
			foreach (GameObject go in objects.ToArray()) Kill(go);
			doomed.Clear();
			invokes.Clear();
			_routines.Clear();
			_inView.Clear();
			DOTween.KillAll();
			Time.timeSinceLevelLoad = 0;
			Application.loadedLevel = index;
			levels[index]();
		}

		internal static IEnumerable<GameObject> Live() { return objects.Where(go => go.activeInHierarchy); }

		private static MonoBehaviour[] Scripts() { return Live().SelectMany(go => go.components).OfType<MonoBehaviour>().ToArray(); }

		private static bool Running(MonoBehaviour script) { return script.enabled && script.gameObject.activeInHierarchy; }

		internal static void Activate(GameObject go, bool on)
		{
			foreach (Component component in go.components.ToArray())
			{
				if (on) Wake(component);
				else if (component is MonoBehaviour)
				{
					Disable((MonoBehaviour)component);
					_routines.RemoveAll(routine => routine.owner == component);
				}
			}
			foreach (Transform child in go.transform.children.ToArray())
				if (child.gameObject.activeSelf) Activate(child.gameObject, on);
		}

		internal static void Wake(Component component)
		{
			MonoBehaviour script = component as MonoBehaviour;
			if (script == null) return;
			if (!script.awoken)
			{
				script.awoken = true;
				Call(script, "Awake");
			}
			if (script.enabled && !script.onEnabled && script.gameObject.activeInHierarchy)
			{
				script.onEnabled = true;
				Call(script, "OnEnable");
			}
		}

		internal static void Disable(MonoBehaviour script)
		{
			if (!script.onEnabled) return;
			script.onEnabled = false;
			Call(script, "OnDisable");
		}

		private static void Kill(Object obj)
		{
			Component component = obj as Component;
			GameObject go = obj as GameObject;
			if (component != null && !(component is Transform))
			{
				if (component is MonoBehaviour) Disable((MonoBehaviour)component);
				Unhook(component);
				component.gameObject.components.Remove(component);
			}
			if (go == null || go.destroyed) return;
			if (go.activeInHierarchy) Activate(go, false);
			foreach (Transform child in go.transform.children.ToArray()) Kill(child.gameObject);
			go.components.ForEach(Unhook);
			go.destroyed = true;
			go.transform.parent = null;
			objects.Remove(go);
		}

		private static void Unhook(Component component)
		{
			MonoBehaviour script = component as MonoBehaviour;
			if (script == null) return;
			invokes.RemoveAll(invoke => invoke.Item1 == script);
			_routines.RemoveAll(routine => routine.owner == script);
			if (script.awoken) Call(script, "OnDestroy");
		}

		internal static Object Instantiate(Object original)
		{
			Component component = original as Component;
			GameObject source = component != null ? component.gameObject : (GameObject)original;
			Dictionary<Object, Object> copies = new Dictionary<Object, Object>();
			GameObject copy = Copy(source, copies);
			copy.name = source.name + "(Clone)";
			copy.transform.localPosition = source.transform.position;
			foreach (KeyValuePair<Object, Object> pair in copies.Where(pair => pair.Key is Component && !(pair.Key is Transform)))
			{
				// The fields a scene file would hold: public ones of serializable types.
				for (Type type = pair.Key.GetType(); type != typeof(Component); type = type.BaseType)
				{
					foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
					{
						// Unity also copies private fields marked SerializeField; only public
						// fields are copied here. A serializable class or list is not duplicated
						// as it is in Unity: the copy shares the same instance with the original,
						// unless it is an Object that was itself copied.
						if (field.IsInitOnly || !(field.FieldType.IsValueType || field.FieldType.IsSerializable || typeof(Object).IsAssignableFrom(field.FieldType))) continue;
						object value = field.GetValue(pair.Key);
						Object reference = value as Object;
						field.SetValue(pair.Value, reference != null && copies.ContainsKey(reference) ? copies[reference] : value);
					}
				}
			}
			if (copy.activeInHierarchy) Activate(copy, true);
			return copies[original];
		}

		// Copies the tree without waking it: every copy is inactive until its source's state is put back.
		private static GameObject Copy(GameObject source, Dictionary<Object, Object> copies)
		{
			GameObject copy = new GameObject(source.name) { tag = source.tag, activeSelf = false };
			copies[source] = copy;
			copies[source.transform] = copy.transform;
			copy.transform.localPosition = source.transform.localPosition;
			copy.transform.localScale = source.transform.localScale;
			copy.transform.localRotation = source.transform.localRotation;
			foreach (Component component in source.components.Where(component => !(component is Transform)))
			{
				Component made = (Component)Activator.CreateInstance(component.GetType());
				made.gameObject = copy;
				copy.components.Add(made);
				copies[component] = made;
			}
			foreach (Transform child in source.transform.children)
			{
				GameObject childCopy = Copy(child.gameObject, copies);
				childCopy.transform.parent = copy.transform;
				childCopy.transform.localPosition = child.localPosition;
			}
			copy.activeSelf = source.activeSelf;
			return copy;
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator body)
		{
			Step(new Routine { owner = owner, body = body });
			return new Coroutine();
		}

		private static void Step(Routine routine)
		{
			_routines.Remove(routine);
			try
			{
				if (!routine.body.MoveNext()) return;
			}
			catch (Exception e)
			{
				Console.Error.WriteLine(e);
				return;
			}
			routine.wait = routine.body.Current;
			routine.frame = _frame;
			// Only WaitForSeconds and WaitForEndOfFrame are waited on; any other yielded value, a
			// nested Coroutine included, resumes the next frame. Unity instead waits for a yielded
			// coroutine to finish.
			routine.until = routine.wait is WaitForSeconds ? Time.time + ((WaitForSeconds)routine.wait).seconds : 0;
			_routines.Add(routine);
		}

		// OnBecameInvisible for an object whose position leaves the main camera's view.
		private static void CheckVisibility()
		{
			Camera camera = Camera.main;
			if (camera == null) return;
			foreach (MonoBehaviour script in Scripts().Where(script => FindMethod(script.GetType(), "OnBecameInvisible") != null))
			{
				Vector3 point = camera.WorldToScreenPoint(script.transform.position);
				// Unity tests renderer bounds against every camera. Here only the object's
				// position against the main camera counts, and the message comes only after the
				// object has once been seen inside.
				if (point.x >= 0 && point.x <= Screen.width && point.y >= 0 && point.y <= Screen.height) _inView.Add(script.gameObject);
				else if (_inView.Remove(script.gameObject)) script.gameObject.SendMessage("OnBecameInvisible");
			}
		}

		// Calls a message method by name, private ones too, as the engine does; false when there is none.
		internal static bool Call(Component component, string name, object value = null)
		{
			MethodInfo method = FindMethod(component.GetType(), name);
			if (method == null) return false;
			try
			{
				method.Invoke(component, method.GetParameters().Length == 0 ? null : new[] { value });
			}
			catch (TargetInvocationException e)
			{
				Console.Error.WriteLine(e.InnerException);
			}
			return true;
		}

		private static MethodInfo FindMethod(Type type, string name)
		{
			Tuple<Type, string> key = Tuple.Create(type, name);
			MethodInfo method;
			if (_methods.TryGetValue(key, out method)) return method;
			for (Type declaring = type; method == null && declaring != typeof(Component); declaring = declaring.BaseType)
			{
				method = declaring.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(candidate => candidate.Name == name && candidate.GetParameters().Length <= 1);
			}
			return _methods[key] = method;
		}
	}
}
