// Stand-in for the Unity engine (UnityEngine, UnityEngine.UI, UnityEngine.SceneManagement): only what the game's
// scripts call, working as Unity does where the game depends on it. UnityPlayer is the part of the Unity player that
// the host and the tests drive: the scene's roots, the frame step and a reset. Prefabs are plain-text layouts
// under Resources/, one object a line: its path under the root ("." for the root) and the type names of its
// components, or Field=path to set a component's public field to the object or component at that path.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine.SceneManagement { }

namespace UnityEngine
{
	public class Object
	{
		public string name;

		// A prefab, or an object made from one, is built anew from its layout, so fields point into the copy.
		public static T Instantiate<T>(T original, Transform parent = null) where T : Object
		{
			// Values changed at run time on the original are not carried over, while Unity copies
			// the original's current state.
			var copy = Prefab.Build(original as GameObject ?? (original as Component).gameObject);
			copy.Place(parent);
			return original is GameObject ? copy as T : copy.GetComponent(original.GetType()) as T;
		}

		/// <summary>
		/// Destruction happens at once, where Unity waits for the end of the frame; a component
		/// passed here is left in place, where Unity removes it.
		/// </summary>
		public static void Destroy(Object obj)
		{
			if (obj is GameObject go)
			{
				if (go.activeInHierarchy) go.Notify(false);
				foreach (var b in go.Subtree(true).SelectMany(g => g.components).OfType<MonoBehaviour>().Where(b => b.awake).ToList()) b.Send("OnDestroy");
				if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
				go.transform.parent = null;
				UnityPlayer.Roots.Remove(go);
			}
		}
	}

	public class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal string[] layout;
		internal string layoutPath;
		public bool activeSelf { get; private set; } = true;

		public GameObject(string name) : this(name, true) { }

		internal GameObject(string name, bool inScene)
		{
			this.name = name;
			// Every object gets a RectTransform here; Unity's new GameObject gets a plain
			// Transform.
			components.Add(new RectTransform { gameObject = this });
			if (inScene) UnityPlayer.Roots.Add(this);
		}

		public RectTransform transform => (RectTransform)components[0];
		public GameObject gameObject => this;
		public bool activeInHierarchy => activeSelf && (transform.parent != null ? transform.parent.gameObject.activeInHierarchy : UnityPlayer.Roots.Contains(this));

		/// <summary>
		/// Only a plain name is matched, while Unity also takes a path with '/'.
		/// </summary>
		public static GameObject Find(string name) => UnityPlayer.Roots.SelectMany(r => r.Subtree(false)).FirstOrDefault(g => g.name == name && g.activeInHierarchy);

		public void SetActive(bool value)
		{
			bool was = activeInHierarchy;
			activeSelf = value;
			if (activeInHierarchy != was) Notify(value);
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		internal Component AddComponent(Type type)
		{
			var component = (Component)Activator.CreateInstance(type, true);
			component.gameObject = this;
			components.Add(component);
			if (activeInHierarchy && component is MonoBehaviour b) b.Activate();
			return component;
		}

		public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
		public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => Subtree(includeInactive).SelectMany(g => g.components.OfType<T>()).ToArray();

		public void BroadcastMessage(string methodName, object parameter = null)
		{
			// A message no behaviour receives is passed over silently, while Unity's default logs
			// an error.
			foreach (var b in GetComponentsInChildren<MonoBehaviour>()) b.Send(methodName, parameter);
		}

		internal IEnumerable<GameObject> Subtree(bool inactiveToo) =>
			new[] { this }.Concat(transform.children.Where(c => inactiveToo || c.gameObject.activeSelf).SelectMany(c => c.gameObject.Subtree(inactiveToo)));

		// Awake (once) and OnEnable, or OnDisable, for the objects below that turn active or inactive.
		internal void Notify(bool on)
		{
			foreach (var go in Subtree(false).ToList())
				foreach (var b in go.components.OfType<MonoBehaviour>().ToList())
					if (on && go.activeInHierarchy) b.Activate();
					else if (!on && b.enabled) b.Send("OnDisable");
		}

		internal void Place(Transform parent)
		{
			if (parent == null) UnityPlayer.Roots.Add(this);
			else parent.children.Add(transform);
			transform.parent = parent;
			if (activeInHierarchy) Notify(true);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public RectTransform transform => gameObject.transform;
		public T GetComponent<T>() => gameObject.GetComponent<T>();
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awake, started;
		private readonly List<IEnumerator> routines = new List<IEnumerator>();

		/// <summary>
		/// Gives no Coroutine back, unlike Unity; any yielded value other than a WaitWhile waits
		/// one frame.
		/// </summary>
		public void StartCoroutine(IEnumerator routine)
		{
			if (routine.MoveNext()) routines.Add(routine);
		}

		internal void Activate()
		{
			if (!awake)
			{
				awake = true;
				Send("Awake");
			}
			if (enabled) Send("OnEnable");
		}

		// yield return null waits a frame; a WaitWhile waits while its predicate holds.
		internal void Tick()
		{
			// Routines of an inactive object are paused and go on once it is active again, while
			// Unity stops them.
			foreach (var r in routines.ToList())
				if (!(r.Current is WaitWhile w && w.predicate()) && !r.MoveNext()) routines.Remove(r);
		}

		/// <summary>
		/// An exception thrown by the receiving method reaches the caller, so it ends a Frame or a
		/// host line, while Unity logs it and goes on.
		/// </summary>
		internal void Send(string message, object arg = null)
		{
			var method = GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).FirstOrDefault(m => m.Name == message &&
				(arg == null ? m.GetParameters().Length == 0 : m.GetParameters().Length == 1 && m.GetParameters()[0].ParameterType.IsInstanceOfType(arg)));
			try
			{
				method?.Invoke(this, arg == null ? null : new[] { arg });
			}
			catch (TargetInvocationException e)
			{
				ExceptionDispatchInfo.Capture(e.InnerException).Throw();
			}
		}
	}

	public class WaitWhile
	{
		internal readonly Func<bool> predicate;
		public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
	}

	public class Transform : Component
	{
		internal Transform parent;
		internal readonly List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;

		public int childCount => children.Count;
		public Transform GetChild(int index) => children[index];
		/// <summary>
		/// Parent scale is ignored, while Unity's world position applies the parents' scale and
		/// rotation.
		/// </summary>
		public Vector3 position => parent == null ? localPosition : parent.position + localPosition;
		public Vector3 InverseTransformPoint(Vector3 point) => point - position;

		public Transform Find(string path)
		{
			Transform t = this;
			foreach (var part in path.Split('/'))
			{
				t = t.children.FirstOrDefault(c => c.gameObject.name == part);
				if (t == null) return null;
			}
			return t;
		}
	}

	public class RectTransform : Transform
	{
		public Vector2 offsetMin;
		public Vector3 anchoredPosition3D { get => localPosition; set => localPosition = value; }
	}

	public class Animator : Behaviour
	{
		public void Play(string stateName, int layer, float normalizedTime) => Debug.Log($"[Animator] {gameObject.name} Play {stateName} {layer} {normalizedTime}");
	}

	public class Sprite : Object { }
	public class Texture : Object { }
	public class Material : Object { public Texture mainTexture; }
	public class TextAsset : Object { public string text; }

	public class Texture2D : Texture
	{
		internal byte[] bytes;
		/// <summary>
		/// Gives back the bytes of the file the texture was loaded from, and null for any other
		/// texture, while Unity encodes its pixels.
		/// </summary>
		public byte[] EncodeToPNG() => bytes;
	}

	public struct Vector2
	{
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 one => new Vector3(1, 1, 1);
		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
		public override string ToString() => $"({x}, {y}, {z})";
	}

	public struct Color
	{
		public float r, g, b, a;
		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
	}

	public static class Mathf
	{
		public static float Lerp(float a, float b, float t) => a + (b - a) * Math.Clamp(t, 0f, 1f);
	}

	public static class Time
	{
		private static readonly Stopwatch clock = Stopwatch.StartNew();
		public static int frameCount { get; internal set; }
		/// <summary>
		/// Fixed at one sixtieth of a second, so Time.time counts frames, while Unity measures real
		/// frame time.
		/// </summary>
		public static float deltaTime => 1f / 60f;
		public static float time => frameCount * deltaTime;
		public static float realtimeSinceStartup => (float)clock.Elapsed.TotalSeconds;
	}

	public static class Application
	{
		public static int targetFrameRate = -1;
		public static string persistentDataPath => Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "PuzzleGameData")).FullName;
	}

	public static class Screen
	{
		public static int width = 1080, height = 1920;
	}

	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(message);
		public static void LogError(object message) => Console.WriteLine("Error: " + message);
	}

	public static class Social
	{
		public static void ShowLeaderboardUI() => Debug.Log("[Social] ShowLeaderboardUI");
	}

	// Kept in memory; All lets the host list every key.
	public static class PlayerPrefs
	{
		public static readonly SortedDictionary<string, object> All = new SortedDictionary<string, object>();
		public static int GetInt(string key, int defaultValue = 0) => All.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
		public static void SetInt(string key, int value) => All[key] = value;
		public static string GetString(string key, string defaultValue = "") => All.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
		public static void SetString(string key, string value) => All[key] = value;
		public static void DeleteAll() => All.Clear();
		public static void Save() { }
	}

	// Loads from Resources/ beside the assemblies: a .png as a Sprite or Texture2D, a .txt as a prefab when it
	// starts with the root line ".", else as a TextAsset. A missing file gives null.
	public static class Resources
	{
		public static Object Load(string path) => Load<Object>(path);

		public static T Load<T>(string path) where T : Object
		{
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", path), name = Path.GetFileName(path);
			if (File.Exists(file + ".png"))
				return (typeof(T) == typeof(Sprite) ? new Sprite { name = name } : (Object)new Texture2D { name = name, bytes = File.ReadAllBytes(file + ".png") }) as T;
			if (!File.Exists(file + ".txt")) return null;
			string text = File.ReadAllText(file + ".txt");
			return text.StartsWith(".") ? new GameObject(name, false) { layout = text.Split('\n'), layoutPath = "." } as T : new TextAsset { name = name, text = text } as T;
		}

		public static void UnloadAsset(Object assetToUnload) { }
	}

	internal static class Prefab
	{
		private static readonly Dictionary<string, Type> types = typeof(Component).Assembly.GetTypes().Where(t => t.IsSubclassOf(typeof(Component))).ToDictionary(t => t.Name);

		// Builds, outside the scene, the part of source's layout at source's path.
		internal static GameObject Build(GameObject source)
		{
			var root = new GameObject(source.name, false) { layout = source.layout, layoutPath = source.layoutPath };
			foreach (var line in source.layout)
			{
				var words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
				var go = words.Length > 0 ? Find(root, words[0]) : null;
				if (go == null) continue;
				foreach (var word in words.Skip(1))
				{
					int eq = word.IndexOf('=');
					if (eq < 0)
					{
						go.AddComponent(types[word]);
						continue;
					}
					var target = Find(root, word.Substring(eq + 1));
					var owner = go.components.FirstOrDefault(c => c.GetType().GetField(word.Substring(0, eq)) != null);
					var field = owner?.GetType().GetField(word.Substring(0, eq));
					if (target != null && field != null) field.SetValue(owner, field.FieldType == typeof(GameObject) ? target : target.GetComponent(field.FieldType));
				}
			}
			return root;
		}

		// The object at a layout path in the copy, made with its parents when missing; null outside the copy.
		private static GameObject Find(GameObject root, string path)
		{
			string prefix = root.layoutPath == "." ? "" : root.layoutPath + "/";
			if (path == root.layoutPath) return root;
			if (path == "." || !path.StartsWith(prefix)) return null;
			var node = root;
			foreach (var part in path.Substring(prefix.Length).Split('/'))
			{
				var child = node.transform.Find(part)?.gameObject;
				if (child == null)
				{
					child = new GameObject(part, false) { layout = root.layout, layoutPath = (node.layoutPath == "." ? "" : node.layoutPath + "/") + part };
					child.Place(node.transform);
				}
				node = child;
			}
			return node;
		}
	}

	public static class UnityPlayer
	{
		public static readonly List<GameObject> Roots = new List<GameObject>();

		// Each frame: Start before a behaviour's first Update, then Update, then the coroutines.
		public static void Frame(int count = 1)
		{
			for (int i = 0; i < count; i++)
			{
				Time.frameCount++;
				var live = Roots.ToList().SelectMany(r => r.GetComponentsInChildren<MonoBehaviour>()).Where(b => b.enabled && b.gameObject.activeInHierarchy).ToList();
				foreach (var b in live.Where(b => !b.started))
				{
					b.started = true;
					b.Send("Start");
				}
				foreach (var b in live) if (b.gameObject.activeInHierarchy) b.Send("Update");
				foreach (var b in live) if (b.gameObject.activeInHierarchy) b.Tick();
			}
		}

		public static void Reset()
		{
			foreach (var root in Roots.ToList()) Object.Destroy(root);
			PlayerPrefs.DeleteAll();
			Time.frameCount = 0;
			Screen.width = 1080;
			Screen.height = 1920;
		}
	}
}

namespace UnityEngine.UI
{
	public class Text : Behaviour { public string text = ""; }
	public class Button : Behaviour { public bool interactable = true; }
	public class LayoutGroup : Behaviour { }

	public class Image : Behaviour
	{
		public Sprite sprite;
		public Material material;
		public Color color = new Color(1, 1, 1, 1);
		/// <summary>
		/// Always null here, while Unity gives the sprite's texture when a sprite is set.
		/// </summary>
		public Texture mainTexture => null;
	}
}
