// Stand-in for Unity's engine: 2D physics queries, camera, rendering, sound, UI and resources,
// with only the members that the game's scripts, the example and the tests call. There is no
// renderer and no sound device: these components keep their state so that a caller can read it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public struct LayerMask
	{
		// The project's layer settings: 0 to 4 as in Layer.cs, and the handles' "Input" layer.
		static readonly string[] names = { "Board", "Sources", "Targets", "Filters", "Beams", null, null, null, "Input" };

		public static int NameToLayer(string layerName) => Array.IndexOf(names, layerName);
	}

	public struct RaycastHit2D
	{
		public Collider2D collider;
		public Vector2 point;
		public Vector2 normal;
		public float distance;
	}

	public abstract class Collider2D : Behaviour
	{
		/// <summary>Where a ray from origin along a unit direction meets the collider; a ray that starts inside hits at once.</summary>
		internal abstract bool Hit(Vector2 origin, Vector2 direction, out float distance, out Vector2 normal);
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = new Vector2(1, 1);
		public Vector2 offset;

		internal override bool Hit(Vector2 origin, Vector2 direction, out float distance, out Vector2 normal)
		{
			Vector3 scale = transform.lossyScale;
			Vector2[] axes = { transform.right, transform.up };
			Vector2 centre = (Vector2)transform.position + axes[0] * (offset.x * scale.x) + axes[1] * (offset.y * scale.y);
			float[] half = { Mathf.Abs(size.x * scale.x) / 2f, Mathf.Abs(size.y * scale.y) / 2f };
			distance = 0;
			normal = -direction;
			float far = float.MaxValue;
			bool inside = true;
			for (int i = 0; i < 2; i++)
			{
				float start = Vector2.Dot(origin - centre, axes[i]), speed = Vector2.Dot(direction, axes[i]);
				inside &= Mathf.Abs(start) <= half[i];
				if (Mathf.Abs(speed) < 1e-6f)
				{
					if (Mathf.Abs(start) > half[i]) return false;
					continue;
				}
				float enter = (-Mathf.Sign(speed) * half[i] - start) / speed, leave = (Mathf.Sign(speed) * half[i] - start) / speed;
				if (enter > distance)
				{
					distance = enter;
					normal = axes[i] * -Mathf.Sign(speed);
				}
				far = Math.Min(far, leave);
			}
			if (inside) { distance = 0; normal = -direction; }
			return inside || distance <= far;
		}
	}

	public enum RigidbodyType2D { Dynamic, Kinematic, Static }

	/// <summary>Keeps its body type; nothing is simulated.</summary>
	public class Rigidbody2D : Component
	{
		public RigidbodyType2D bodyType;
	}

	public static class Physics2D
	{
		static IEnumerable<Collider2D> Colliders(int layerMask) =>
			Engine.All().Where(g => g.activeInHierarchy && (layerMask & (1 << g.layer)) != 0).SelectMany(g => g.components.OfType<Collider2D>()).Where(c => c.enabled);

		/// <summary>Every hit, nearest first.</summary>
		public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance, int layerMask)
		{
			direction = direction.normalized;
			var hits = new List<RaycastHit2D>();
			foreach (var collider in Colliders(layerMask))
				if (collider.Hit(origin, direction, out float along, out Vector2 normal) && along <= distance)
					hits.Add(new RaycastHit2D { collider = collider, point = origin + direction * along, normal = normal, distance = along });
			return hits.OrderBy(h => h.distance).ToArray();
		}

		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask) => RaycastAll(origin, direction, distance, layerMask).FirstOrDefault();

		public static Collider2D[] OverlapPointAll(Vector2 point) => Colliders(~0).Where(c => c.Hit(point, Vector2.zero, out _, out _)).ToArray();
	}

	/// <summary>Maps a screen point one to one onto the world, offset by the camera's position.</summary>
	public class Camera : Behaviour
	{
		public static Camera main => Engine.All().Where(g => g.activeInHierarchy).Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null);

		public Vector3 ScreenToWorldPoint(Vector3 position) => position + transform.position;
	}

	public class Renderer : Component
	{
		public bool enabled { get; set; } = true;
	}

	public class SpriteRenderer : Renderer
	{
		readonly MaterialPropertyBlock propertyBlock = new MaterialPropertyBlock();

		public Sprite sprite;
		public Color color = Color.white;

		public void GetPropertyBlock(MaterialPropertyBlock properties) => properties.CopyFrom(propertyBlock);
		public void SetPropertyBlock(MaterialPropertyBlock properties) => propertyBlock.CopyFrom(properties);
	}

	public class MaterialPropertyBlock
	{
		readonly Dictionary<string, object> values = new Dictionary<string, object>();

		public void SetFloat(string name, float value) => values[name] = value;
		public void SetColor(string name, Color value) => values[name] = value;
		public float GetFloat(string name) => values.TryGetValue(name, out object value) ? (float)value : 0f;

		internal void CopyFrom(MaterialPropertyBlock other)
		{
			values.Clear();
			foreach (var pair in other.values) values[pair.Key] = pair.Value;
		}
	}

	public class LineRenderer : Renderer
	{
		Vector3[] positions = new Vector3[2];

		public Color startColor, endColor;
		public AnimationCurve widthCurve;

		public int positionCount
		{
			get => positions.Length;
			set => Array.Resize(ref positions, value);
		}

		public void SetPositions(Vector3[] newPositions) => Array.Copy(newPositions, positions, Math.Min(newPositions.Length, positions.Length));
		public Vector3 GetPosition(int index) => positions[index];
	}

	public class Material : Object { }

	public class Sprite : Object { }

	public class AudioClip : Object { }

	/// <summary>Records what it is asked to play.</summary>
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool isPlaying { get; private set; }
		public AudioClip lastOneShot { get; private set; }

		public void Play() => isPlaying = true;
		public void Stop() => isPlaying = false;
		public void PlayOneShot(AudioClip clip) => lastOneShot = clip;
	}

	/// <summary>Reads the project's Resources folder, which the build copies beside the program.</summary>
	public static class Resources
	{
		public static T Load<T>(string path) where T : Object => Load(path) as T;

		/// <summary>A missing asset gives null.</summary>
		public static Object Load(string path)
		{
			string folder = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path));
			string name = Path.GetFileName(path);
			string file = Directory.Exists(folder) ? Directory.GetFiles(folder).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == name) : null;
			switch (Path.GetExtension(file))
			{
				case ".prefab": return new Prefab { name = name, lines = File.ReadAllLines(file) };
				case ".wav": return new AudioClip { name = name };
				case ".png": return new Sprite { name = name };
				default: return null;
			}
		}
	}

	/// <summary>
	/// A prefab in plain text: a line an object, indented two spaces a level below its parent,
	/// giving its name, its layer and the full names of its component types.
	/// </summary>
	sealed class Prefab : Object
	{
		internal string[] lines;

		internal GameObject Instantiate()
		{
			var path = new List<GameObject>();
			foreach (string line in lines.Where(l => l.Trim().Length > 0))
			{
				int depth = (line.Length - line.TrimStart().Length) / 2;
				string[] words = line.Trim().Split(' ');
				var gameObject = new GameObject(words[0]) { layer = int.Parse(words[1]) };
				if (depth == 0) gameObject.SetActive(false); else gameObject.transform.SetParent(path[depth - 1].transform, false);
				path.RemoveRange(depth, path.Count - depth);
				path.Add(gameObject);
				foreach (string typeName in words.Skip(2))
					gameObject.AddComponent(AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(typeName)).First(t => t != null));
			}
			path[0].SetActive(true);
			return path[0];
		}
	}
}

namespace UnityEngine.UI
{
	public class Image : Behaviour
	{
		public Sprite sprite;
		public Color color = Color.white;
	}

	/// <summary>A host's click invokes onClick; the event system is not rebuilt.</summary>
	public class Button : Behaviour
	{
		public ButtonClickedEvent onClick = new ButtonClickedEvent();

		public class ButtonClickedEvent
		{
			readonly List<Action> listeners = new List<Action>();

			public void AddListener(Action call) => listeners.Add(call);
			public void Invoke() => listeners.ToList().ForEach(l => l());
		}
	}
}
