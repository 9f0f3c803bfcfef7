// Stand-in for Unity's engine: objects, components, transforms and script messages, with only the
// members that the game's scripts, the example and the tests call. No engine runs here; the host
// drives frames through Engine.Step.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Unlike Unity's Object, this one does not overload ==, so a destroyed object still compares
	/// unequal to null.
	/// </summary>
	public class Object
	{
		internal bool destroyed;

		public string name { get; set; }

		/// <summary>Destroys the object at the end of the frame, as Unity does.</summary>
		public static void Destroy(Object obj) => Engine.destroyQueue.Add((GameObject)obj);

		public static Object Instantiate(Object original)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			// Only prefabs that Resources.Load has read can be cloned here; Unity's Instantiate
			// copies any object.
			return ((Prefab)original).Instantiate();
		}

		public static Object[] FindObjectsOfType(Type type)
		{
			Component[] found = Engine.All().Where(g => g.activeInHierarchy).SelectMany(g => g.components).Where(type.IsInstanceOfType).ToArray();
			var result = (Object[])Array.CreateInstance(type, found.Length);
			Array.Copy(found, result, found.Length);
			return result;
		}

		public static void DontDestroyOnLoad(Object target) => ((target as Component)?.gameObject ?? (GameObject)target).kept = true;
	}

	public class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool kept;
		bool active = true;

		public int layer;
		public Transform transform { get; }

		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform { gameObject = this };
			components.Add(transform);
			Engine.roots.Add(this);
		}

		public bool activeSelf => active;
		public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		/// <summary>Activating an object wakes the scripts below it that have not woken yet.</summary>
		public void SetActive(bool value)
		{
			// No OnEnable or OnDisable is sent here, unlike Unity; activating only sends Awake to
			// scripts not yet woken.
			active = value;
			foreach (var behaviour in Tree(false).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList())
				behaviour.Wake();
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		public Component AddComponent(Type componentType)
		{
			var component = (Component)Activator.CreateInstance(componentType);
			component.gameObject = this;
			components.Add(component);
			(component as MonoBehaviour)?.Wake();
			return component;
		}

		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

		/// <summary>This object, then its children depth first; with all false, inactive children are skipped.</summary>
		internal IEnumerable<GameObject> Tree(bool all = true)
		{
			yield return this;
			foreach (var child in transform.children.ToList())
				if (all || child.gameObject.activeSelf)
					foreach (var gameObject in child.gameObject.Tree(all))
						yield return gameObject;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;

		public T GetComponent<T>() => gameObject.GetComponent<T>();
		public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();
		public T[] GetComponentsInChildren<T>() => gameObject.Tree(false).SelectMany(g => g.components.OfType<T>()).ToArray();
	}

	public class Behaviour : Component
	{
		/// <summary>
		/// Toggling it sends no OnEnable or OnDisable here, as Unity would.
		/// </summary>
		public bool enabled { get; set; } = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awake, started;

		internal void Wake()
		{
			if (awake || !gameObject.activeInHierarchy) return;
			awake = true;
			Send("Awake");
		}

		/// <summary>Calls a message method by name, public or private, also where a base class declares it.</summary>
		internal object Send(string methodName)
		{
			for (Type type = GetType(); type != null; type = type.BaseType)
			{
				MethodInfo method = type.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				if (method != null) return method.Invoke(this, null);
			}
			return null;
		}

		public void StartCoroutine(string methodName)
		{
			var coroutine = new Coroutine { owner = this, routine = (IEnumerator)Send(methodName) };
			if (coroutine.Advance()) Engine.coroutines.Add(coroutine);
		}
	}

	public class Coroutine
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal float wait;

		internal bool Advance()
		{
			if (!routine.MoveNext()) return false;
			wait = (routine.Current as WaitForSeconds)?.seconds ?? 0f;
			return true;
		}
	}

	public class WaitForSeconds
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class Transform : Component
	{
		internal readonly List<Transform> children = new List<Transform>();
		Transform parentTransform;

		public Vector3 localPosition { get; set; }
		public Quaternion localRotation { get; set; } = Quaternion.identity;
		public Vector3 localScale { get; set; } = Vector3.one;

		public Transform parent
		{
			get => parentTransform;
			set => SetParent(value);
		}

		public void SetParent(Transform parent, bool worldPositionStays = true)
		{
			Vector3 worldPosition = position;
			Quaternion worldRotation = rotation;
			if (parentTransform != null) parentTransform.children.Remove(this); else Engine.roots.Remove(gameObject);
			parentTransform = parent;
			if (parent != null) parent.children.Add(this); else Engine.roots.Add(gameObject);
			if (!worldPositionStays) return;
			// Only world position and rotation are kept; Unity also keeps the world scale.
			position = worldPosition;
			rotation = worldRotation;
		}

		public Vector3 lossyScale => parent == null ? localScale : Vector3.Scale(parent.lossyScale, localScale);

		public Vector3 position
		{
			get => parent == null ? localPosition : parent.position + parent.rotation * Vector3.Scale(parent.lossyScale, localPosition);
			set
			{
				if (parent == null) { localPosition = value; return; }
				Vector3 scale = parent.lossyScale, local = Quaternion.Inverse(parent.rotation) * (value - parent.position);
				localPosition = new Vector3(local.x / scale.x, local.y / scale.y, local.z / scale.z);
			}
		}

		public Quaternion rotation
		{
			get => parent == null ? localRotation : parent.rotation * localRotation;
			set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
		}

		/// <summary>Setting up turns the object so that its up points that way.</summary>
		public Vector3 up
		{
			get => rotation * Vector3.up;
			set => rotation = Quaternion.FromToRotation(Vector3.up, value);
		}

		public Vector3 right => rotation * Vector3.right;

		/// <summary>The rotation as degrees about X, Y and Z, each in [0, 360), in Quaternion.Euler's order.</summary>
		public Vector3 eulerAngles
		{
			get
			{
				Quaternion q = rotation;
				float x = Mathf.Asin(Mathf.Clamp(2 * (q.w * q.x - q.y * q.z), -1, 1));
				float y = Mathf.Atan2(2 * (q.w * q.y + q.x * q.z), 1 - 2 * (q.x * q.x + q.y * q.y));
				float z = Mathf.Atan2(2 * (q.w * q.z + q.x * q.y), 1 - 2 * (q.x * q.x + q.z * q.z));
				return new Vector3(Degrees(x), Degrees(y), Degrees(z));

				static float Degrees(float radians) => (radians * Mathf.Rad2Deg + 360) % 360;
			}
		}

		public void Rotate(Vector3 axis, float angle) => localRotation = localRotation * Quaternion.AngleAxis(angle, axis);
		public void Rotate(Vector3 eulers) => localRotation = localRotation * Quaternion.Euler(eulers);

		public Transform Find(string n)
		{
			Transform found = this;
			foreach (string part in n.Split('/'))
				if ((found = found.children.FirstOrDefault(c => c.gameObject.name == part)) == null) return null;
			return found;
		}
	}

	public sealed class HeaderAttribute : Attribute
	{
		public HeaderAttribute(string header) { }
	}

	/// <summary>
	/// The stand-in's own frame loop, which Unity does not have: the host builds each scene that is
	/// loaded by name, sets input between frames and advances one frame at a time.
	/// </summary>
	public static class Engine
	{
		internal static readonly List<GameObject> roots = new List<GameObject>();
		internal static readonly List<GameObject> destroyQueue = new List<GameObject>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static string activeScene = "", sceneToLoad;

		/// <summary>Builds the objects of the scene whose name it is given, as a scene file would.</summary>
		public static Action<string> SceneBuilder;

		internal static IEnumerable<GameObject> All() => roots.ToList().SelectMany(root => root.Tree());

		public static void Step(float deltaTime)
		{
			Time.deltaTime = deltaTime;
			Time.frameCount++;
			Input.BeginFrame();

			bool Runs(MonoBehaviour b) => b.enabled && !b.gameObject.destroyed && b.gameObject.activeInHierarchy;
			var behaviours = All().SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
			foreach (var behaviour in behaviours.Where(b => !b.started && Runs(b)).ToList())
			{
				behaviour.started = true;
				// A Start declared as IEnumerator is only called, so its body never runs, where
				// Unity would run it as a coroutine.
				behaviour.Send("Start");
			}
			// Only Start and Update are sent each frame; Unity also has FixedUpdate and LateUpdate
			// passes.
			foreach (var behaviour in behaviours.Where(b => b.started && Runs(b)).ToList())
				behaviour.Send("Update");

			foreach (var coroutine in coroutines.ToList())
			{
				if (coroutine.owner.gameObject.destroyed) coroutines.Remove(coroutine);
				else if (coroutine.owner.gameObject.activeInHierarchy && (coroutine.wait -= deltaTime) <= 0 && !coroutine.Advance()) coroutines.Remove(coroutine);
			}

			DestroyQueued();
			if (sceneToLoad == null) return;
			foreach (var root in roots.Where(r => !r.kept)) destroyQueue.Add(root);
			DestroyQueued();
			activeScene = sceneToLoad;
			sceneToLoad = null;
			SceneBuilder?.Invoke(activeScene);
		}

		static void DestroyQueued()
		{
			while (destroyQueue.Count > 0)
			{
				GameObject gameObject = destroyQueue[0];
				destroyQueue.RemoveAt(0);
				if (gameObject.destroyed) continue;
				foreach (var dying in gameObject.Tree().ToList())
				{
					dying.destroyed = true;
					foreach (var behaviour in dying.components.OfType<MonoBehaviour>().Where(b => b.awake))
						behaviour.Send("OnDestroy");
				}
				if (gameObject.transform.parent != null) gameObject.transform.parent.children.Remove(gameObject.transform);
				else roots.Remove(gameObject);
			}
		}
	}

	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static int frameCount { get; internal set; }
	}

	public enum KeyCode { Escape, LeftArrow, RightArrow, Mouse0 }

	/// <summary>The host sets what is held between frames; a Down or Up holds for the frame after the change.</summary>
	public static class Input
	{
		static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
		static HashSet<KeyCode> previous = new HashSet<KeyCode>(), current = new HashSet<KeyCode>();

		/// <summary>
		/// Settable here so the host can move the pointer; in Unity it is read-only.
		/// </summary>
		public static Vector3 mousePosition { get; set; }

		public static void SetKey(KeyCode key, bool down)
		{
			if (down) held.Add(key); else held.Remove(key);
		}

		internal static void BeginFrame()
		{
			previous = current;
			current = new HashSet<KeyCode>(held);
		}

		public static bool GetKey(KeyCode key) => current.Contains(key);
		public static bool GetKeyDown(KeyCode key) => current.Contains(key) && !previous.Contains(key);
		public static bool GetKeyUp(KeyCode key) => !current.Contains(key) && previous.Contains(key);
		public static bool GetMouseButton(int button) => GetKey(KeyCode.Mouse0 + button);
		public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);
		public static bool GetMouseButtonUp(int button) => GetKeyUp(KeyCode.Mouse0 + button);
	}

	public static class Application
	{
		/// <summary>The writable folder for saved data; the stand-in starts it at the program's folder.</summary>
		public static string persistentDataPath { get; set; } = AppContext.BaseDirectory.TrimEnd('/', '\\');

		public static event Action quitting;

		/// <summary>
		/// Only raises quitting; the program keeps running, unlike a Unity player, which then
		/// exits.
		/// </summary>
		public static void Quit() => quitting?.Invoke();
	}

	public static class Debug
	{
		/// <summary>
		/// Draws nothing; Unity draws the line in the Scene view.
		/// </summary>
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
		public static void LogError(object message) => Console.Error.WriteLine(message);
	}
}

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single }

	public struct Scene
	{
		public string name { get; internal set; }
	}

	public static class SceneManager
	{
		public static Scene GetActiveScene() => new Scene { name = Engine.activeScene };

		/// <summary>The old scene's objects go and the named scene is built at the end of the frame.</summary>
		public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) => Engine.sceneToLoad = sceneName;
	}
}
