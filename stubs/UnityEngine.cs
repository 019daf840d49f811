// Stand-in for the UnityEngine game engine: the members the scripts call, and Engine, the host's side (frames,
// scenes). It runs the scripts' lifecycle and draws nothing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		public virtual string name { get; set; }

		// As in the engine, a destroyed object equals null.
		public static bool operator ==(Object a, Object b) => a is null || a.destroyed ? b is null || b.destroyed : ReferenceEquals(a, b);
		public static bool operator !=(Object a, Object b) => !(a == b);

		// Clones the original's whole GameObject. Public and [SerializeField] fields are copied, pointing at the
		// copies where they pointed inside the original; the others keep their defaults.
		public static T Instantiate<T>(T original) where T : Object
		{
			var map = new Dictionary<Object, Object>();
			Copy(original as GameObject ?? (original as Component).gameObject, map).name += "(Clone)";
			foreach (var pair in map.Where(p => p.Key is Component))
				for (var type = pair.Key.GetType(); type != typeof(Component); type = type.BaseType)
					foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (field.IsPublic || field.IsDefined(typeof(SerializeField)))
						{
							var value = field.GetValue(pair.Key);
							field.SetValue(pair.Value, value is Object o && map.ContainsKey(o) ? map[o] : value);
						}
			foreach (var component in map.Values.OfType<MonoBehaviour>())
				Engine.Wake(component);
			return (T)map[original];
		}

		private static GameObject Copy(GameObject original, Dictionary<Object, Object> map)
		{
			var copy = new GameObject(original.name) { active = original.active };
			map[original] = copy;
			map[original.transform] = copy.transform;
			foreach (var component in original.components.Skip(1))
				map[component] = copy.Attach((Component)Activator.CreateInstance(component.GetType()));
			foreach (var child in original.transform.children)
				Copy(child.gameObject, map).transform.SetParent(copy.transform, false);
			return copy;
		}
	}

	public class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool active = true;

		public GameObject(string name)
		{
			this.name = name;
			// Every object gets a RectTransform here, while Unity gives a new GameObject a plain
			// Transform.
			transform = (Transform)Attach(new RectTransform());
		}

		public Transform transform { get; }
		public bool activeSelf => active;
		internal bool activeInHierarchy => active && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

		internal Component Attach(Component component)
		{
			component.gameObject = this;
			components.Add(component);
			if (component is MonoBehaviour behaviour)
				Engine.behaviours.Add(behaviour);
			return component;
		}

		public T AddComponent<T>() where T : Component, new()
		{
			var component = (T)Attach(new T());
			Engine.Wake(component);
			return component;
		}

		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

		/// <summary>
		/// Unlike Unity, activating runs no pending Awake and no OnEnable on the children's
		/// components, and deactivating calls no OnDisable.
		/// </summary>
		public void SetActive(bool value)
		{
			if (active == value)
				return;
			active = value;
			if (activeInHierarchy)
				foreach (var component in components.ToArray())
					Engine.Call(component, "OnEnable");
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public override string name { get => gameObject.name; set => gameObject.name = value; }
		public T GetComponent<T>() => gameObject.GetComponent<T>();
	}

	public class MonoBehaviour : Component
	{
		internal bool started;

		// Runs the routine through at once: all it ever yields is a finished WWW or coroutine.
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			while (routine.MoveNext()) { }
			return new Coroutine();
		}
	}

	public class Coroutine { }

	public class Transform : Component
	{
		public Vector3 localPosition;
		public Vector3 localScale = new Vector3(1, 1, 1);
		internal readonly List<Transform> children = new List<Transform>();

		public Transform parent { get; private set; }
		public int childCount => children.Count;
		public Transform GetChild(int index) => children[index];

		public void SetParent(Transform parent, bool worldPositionStays)
		{
			// worldPositionStays is ignored and localPosition is kept, which Unity does only for
			// false; with true, Unity changes the local position to keep the world one.
			this.parent?.children.Remove(this);
			this.parent = parent;
			parent?.children.Add(this);
		}

		public void SetAsLastSibling()
		{
			parent.children.Remove(this);
			parent.children.Add(this);
		}
	}

	public class RectTransform : Transform
	{
		public Rect rect;
	}

	public struct Rect
	{
		public float width, height;
	}

	public struct Vector2
	{
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
		public float magnitude => (float)Math.Sqrt(x * x + y * y);
		public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
		public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y);
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z = 0) { this.x = x; this.y = y; this.z = z; }
		public void Set(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
		public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);
		/// <summary>
		/// Prints only x and y, unlike Unity, which prints z as well.
		/// </summary>
		public override string ToString() => $"({x:0.#}, {y:0.#})";
	}

	public static class Mathf
	{
		public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;
	}

	public struct Touch
	{
		public Vector2 position, deltaPosition;
	}

	public static class Input
	{
		// Set by the host.
		public static Touch[] touches = new Touch[0];
		public static int touchCount => touches.Length;
		public static Touch GetTouch(int index) => touches[index];
	}

	public static class Time
	{
		public static float deltaTime;
	}

	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(message);
	}

	public static class Application
	{
		/// <summary>
		/// A folder under the system temp path, where Unity uses a folder for each application.
		/// </summary>
		public static string persistentDataPath = Path.Combine(Path.GetTempPath(), "persistent");

		// No device or store here: the address is printed.
		public static void OpenURL(string url) => Console.WriteLine("OpenURL " + url);
	}

	public static class Resources
	{
		// Registered by the host, as the asset database would hold them.
		public static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
		public static Object Load(string path) => assets.TryGetValue(path, out var asset) ? asset : null;
	}

	public class Material : Object
	{
		private readonly Dictionary<string, float> values = new Dictionary<string, float>();
		public void SetFloat(string property, float value) => values[property] = value;
		public float GetFloat(string property) => values.TryGetValue(property, out var value) ? value : 0;
	}

	public class Sprite : Object
	{
		public Rect rect;
	}

	public class Texture2D : Object { }

	// A blocking HTTP GET; error is null on success, else what failed.
	public class WWW
	{
		private static readonly HttpClient client = new HttpClient();
		private readonly string url;
		public readonly string text, error;

		public WWW(string url)
		{
			this.url = url;
			try { text = client.GetStringAsync(url).Result; }
			catch (AggregateException e) { error = e.InnerException.Message; }
		}

		/// <summary>
		/// Each read gives a new empty texture named after the address; unlike Unity, nothing is
		/// downloaded or decoded.
		/// </summary>
		public Texture2D texture => new Texture2D { name = url };
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class SerializeField : Attribute { }

	public class RequireComponent : Attribute
	{
		public RequireComponent(Type type) { }
	}

	// The host's side: the scene's behaviours and its frames.
	public static class Engine
	{
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();

		// Frames of 1/64 s (at least one): Start once on each active behaviour not yet started, in the order
		// they were added, then Update on the active ones.
		public static void Step(float seconds)
		{
			do
			{
				Time.deltaTime = Math.Min(seconds, 1 / 64f);
				seconds -= Time.deltaTime;
				foreach (var behaviour in behaviours.ToArray())
					if (!behaviour.started && behaviour.gameObject.activeInHierarchy)
					{
						behaviour.started = true;
						Call(behaviour, "Start");
					}
				foreach (var behaviour in behaviours.ToArray())
					if (behaviour.gameObject.activeInHierarchy)
						Call(behaviour, "Update");
			} while (seconds > 0);
		}

		// Destroys the scene's objects, as loading another scene does.
		public static void LoadScene()
		{
			foreach (var behaviour in behaviours)
			{
				behaviour.destroyed = behaviour.gameObject.destroyed = true;
				Call(behaviour, "OnDestroy");
			}
			behaviours.Clear();
		}

		internal static void Wake(Component component)
		{
			if (!component.gameObject.activeInHierarchy)
				return;
			Call(component, "Awake");
			Call(component, "OnEnable");
		}

		internal static void Call(object target, string method)
		{
			target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes)
				?.Invoke(target, BindingFlags.DoNotWrapExceptions, null, null, null);
		}
	}
}
