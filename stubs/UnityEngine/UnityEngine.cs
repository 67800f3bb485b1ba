// A stand-in for the Unity engine, which can't run here: only the types and members that the scripts in
// src/Assets/Scripts call, doing plainly the engine behaviour they rely on.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
	public enum KeyCode { Return, Space, BackQuote, UpArrow, DownArrow }

	public class SerializeField : Attribute { }
	public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
	public class SpaceAttribute : Attribute { public SpaceAttribute(float height) { } }

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 up => new Vector3(0, 1, 0);
		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
		public static Vector3 operator *(float d, Vector3 a) => a * d;
		public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
	}

	public struct Vector2
	{
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
	}

	public struct Color
	{
		public float r, g, b, a;
		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public static Color red => new Color(1, 0, 0, 1);
		public static Color green => new Color(0, 1, 0, 1);
		public static Color white => new Color(1, 1, 1, 1);
		public override string ToString() => $"RGBA({r}, {g}, {b}, {a})";
	}

	public static class Mathf
	{
		public static float Clamp(float value, float min, float max) => Math.Min(Math.Max(value, min), max);
	}

	public static class Time
	{
		/// <summary>
		/// This is fixed at a sixtieth of a second for every frame, unlike Unity, which sets it
		/// from the measured length of the last frame.
		/// </summary>
		public static float deltaTime = 1f / 60;
	}

	// the log is not the screen: it goes to standard error.
	public static class Debug
	{
		public static void Log(object message) => Console.Error.WriteLine(message);
		public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);
		// editor gizmos: nothing draws them here.
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
	}

	public static class Application
	{
		public static string streamingAssetsPath;
		public static void Quit() => Environment.Exit(0);
	}

	public static class JsonUtility
	{
		static JsonSerializerOptions Options(bool pretty) => new JsonSerializerOptions { IncludeFields = true, WriteIndented = pretty };
		public static string ToJson(object obj, bool prettyPrint) => JsonSerializer.Serialize(obj, obj.GetType(), Options(prettyPrint));
		public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, Options(false));
	}

	public class Object
	{
		/// <summary>
		/// This is only a null check, unlike Unity, where a destroyed object also converts to
		/// false.
		/// </summary>
		public static implicit operator bool(Object o) => o != null;

		// a copy of the object, its components and children, as the parent's last child.
		public static GameObject Instantiate(GameObject original, Transform parent)
		{
			GameObject copy = new GameObject(original.name);
			copy.SetActive(original.activeSelf);
			foreach (Component component in original.components)
				copy.Attach(component.Copy());
			foreach (Transform child in original.transform.children)
				Instantiate(child.gameObject, copy.transform);
			copy.transform.SetParent(parent);
			return copy;
		}

		// takes effect at the end of the frame.
		public static void Destroy(GameObject obj) => Engine.destroyed.Add(obj);
	}

	public class Component : Object
	{
		public GameObject gameObject;
		public Transform transform => gameObject.transform;
		public string name => gameObject.name;
		public T GetComponent<T>() => gameObject.GetComponent<T>();
		public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
		internal virtual Component Copy() => (Component)MemberwiseClone();
	}

	public class MonoBehaviour : Component
	{
		internal bool started;
		public static void print(object message) => Debug.Log(message);
	}

	public class Transform : Component
	{
		public Vector3 position;
		public float yaw; // degrees about the Y axis, the only turn the scripts make.
		public Transform parent { get; private set; }
		internal List<Transform> children = new List<Transform>();

		public Vector3 forward => new Vector3(MathF.Sin(yaw * MathF.PI / 180), 0, MathF.Cos(yaw * MathF.PI / 180));
		public int childCount => children.Count;
		public Transform GetChild(int index) => children[index];
		/// <summary>
		/// Only the turn about Y is kept, and xAngle and zAngle are ignored, unlike Unity, which
		/// rotates about all three axes.
		/// </summary>
		public void Rotate(float xAngle, float yAngle, float zAngle) => yaw += yAngle;
		/// <summary>
		/// This sets the level heading only, unlike Unity, which also tilts the transform toward a
		/// target above or below it.
		/// </summary>
		public void LookAt(Vector3 target) => yaw = MathF.Atan2(target.x - position.x, target.z - position.z) * 180 / MathF.PI;

		public void SetParent(Transform newParent)
		{
			parent?.children.Remove(this);
			parent = newParent;
			newParent?.children.Add(this);
		}
	}

	public class RectTransform : Transform
	{
		public Vector2 sizeDelta;
	}

	public class GameObject : Object
	{
		public string name;
		public Transform transform;
		public bool activeSelf { get; private set; } = true;
		internal List<Component> components = new List<Component>();

		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			transform = Array.IndexOf(components, typeof(RectTransform)) < 0 ? new Transform() : new RectTransform();
			transform.gameObject = this;
			Engine.objects.Add(this);
		}

		public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
		/// <summary>
		/// Only the flag changes here, whereas Unity also sends OnEnable or OnDisable to the
		/// object's scripts.
		/// </summary>
		public void SetActive(bool value) => activeSelf = value;
		public T AddComponent<T>() where T : Component, new() => (T)Attach(new T());

		public T GetComponent<T>()
		{
			foreach (Component component in components)
				if (component is T found)
					return found;
			return default;
		}

		// the object itself, then its children, depth first.
		public T GetComponentInChildren<T>()
		{
			T found = GetComponent<T>();
			for (int x = 0; found == null && x < transform.childCount; x++)
				found = transform.GetChild(x).gameObject.GetComponentInChildren<T>();
			return found;
		}

		internal Component Attach(Component component)
		{
			component.gameObject = this;
			components.Add(component);
			Engine.FillSerializedFields(component);
			Engine.Send(component, "Awake");
			return component;
		}
	}

	// not Unity's own: the stand-in's player loop, which the host runs a frame at a time.
	public static class Engine
	{
		public static List<GameObject> objects = new List<GameObject>();
		internal static List<GameObject> destroyed = new List<GameObject>();

		public static void Frame()
		{
			List<Component> live = new List<Component>();
			foreach (GameObject go in Active())
				live.AddRange(go.components);
			foreach (Component component in live)
				if (component is MonoBehaviour behaviour && !behaviour.started)
				{
					behaviour.started = true;
					Send(behaviour, "Start");
				}
			foreach (Component component in live)
				if (!destroyed.Contains(component.gameObject) && component.gameObject.activeInHierarchy)
					Send(component, "Update");
			foreach (GameObject go in destroyed)
			{
				go.transform.SetParent(null);
				objects.Remove(go);
			}
			destroyed.Clear();
			Input.EndFrame();
		}

		// the objects active in the hierarchy, depth first from the roots.
		public static List<GameObject> Active()
		{
			List<GameObject> found = new List<GameObject>();
			foreach (GameObject go in objects)
				if (go.transform.parent == null)
					Walk(go, found);
			return found;
		}

		static void Walk(GameObject go, List<GameObject> found)
		{
			if (!go.activeSelf)
				return;
			found.Add(go);
			foreach (Transform child in go.transform.children)
				Walk(child.gameObject, found);
		}

		// an exception in a script is logged and the frame goes on, as in Unity.
		internal static void Send(Component component, string message)
		{
			try
			{
				component.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(component, null);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogError(e.InnerException);
			}
		}

		// serialized fields are never null in Unity: strings are "", string arrays hold "", lists are empty.
		internal static void FillSerializedFields(Component component)
		{
			foreach (FieldInfo field in component.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
			{
				if (!field.IsPublic && field.GetCustomAttribute<SerializeField>() == null)
					continue;
				object value = field.GetValue(component);
				if (field.FieldType == typeof(string) && value == null)
					field.SetValue(component, string.Empty);
				else if (value is string[] strings)
					for (int x = 0; x < strings.Length; x++)
						strings[x] ??= string.Empty;
				else if (value == null && field.FieldType.IsGenericType && field.FieldType.GetGenericTypeDefinition() == typeof(List<>))
					field.SetValue(component, Activator.CreateInstance(field.FieldType));
			}
		}
	}

	// what the host holds down this frame; a key is down, and the mouse button up, against the frame before.
	public static class Input
	{
		public static HashSet<KeyCode> held = new HashSet<KeyCode>();
		public static Dictionary<string, float> axes = new Dictionary<string, float>();
		public static Vector3 mousePosition;
		public static bool mouseHeld;
		static HashSet<KeyCode> heldBefore = new HashSet<KeyCode>();
		static bool mouseHeldBefore;

		public static bool GetKey(KeyCode key) => held.Contains(key);
		public static bool GetKeyDown(KeyCode key) => held.Contains(key) && !heldBefore.Contains(key);
		public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float value) ? value : 0;
		/// <summary>
		/// The button index is ignored, unlike Unity, which tracks each mouse button separately.
		/// </summary>
		public static bool GetMouseButton(int button) => mouseHeld;
		public static bool GetMouseButtonUp(int button) => mouseHeldBefore && !mouseHeld;

		internal static void EndFrame()
		{
			heldBefore = new HashSet<KeyCode>(held);
			mouseHeldBefore = mouseHeld;
		}
	}

	public class Camera : Component
	{
		// the scene's camera.
		public static Camera main
		{
			// This takes the first active Camera, unlike Unity, which looks for a camera tagged
			// MainCamera.
			get
			{
				foreach (GameObject go in Engine.Active())
					if (go.GetComponent<Camera>() is Camera camera)
						return camera;
				return null;
			}
		}
	}

	// a sphere about the object's position.
	public class Collider : Component
	{
		public float radius = 0.5f;
	}

	public class CharacterController : Collider
	{
		/// <summary>
		/// The object moves by speed times deltaTime with no gravity or collision, unlike Unity's
		/// SimpleMove, which ignores the Y part, adds gravity and stops at colliders.
		/// </summary>
		public void SimpleMove(Vector3 speed) => transform.position += speed * Time.deltaTime;
	}

	public struct RaycastHit
	{
		public Collider collider;
		public Vector3 point;
	}

	public static class Physics
	{
		// the nearest collider the ray meets within maxDistance; a ray that starts inside one doesn't meet it.
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = new RaycastHit();
			float length = MathF.Sqrt(Dot(direction, direction));
			float nearest = maxDistance;
			foreach (GameObject go in Engine.Active())
			{
				Collider collider = go.GetComponent<Collider>();
				if (collider == null)
					continue;
				Vector3 toCentre = go.transform.position - origin;
				float along = Dot(toCentre, direction) / length;
				float distance = along - MathF.Sqrt(collider.radius * collider.radius - Dot(toCentre, toCentre) + along * along);
				if (distance >= 0 && distance <= nearest)
				{
					nearest = distance;
					hitInfo.collider = collider;
					hitInfo.point = origin + direction * (distance / length);
				}
			}
			return hitInfo.collider != null;
		}

		static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
	}

	public class AudioClip : Object { }

	public class AudioSource : Component
	{
		// sound plays on a device: there is none here.
		public void PlayOneShot(AudioClip clip) { }
	}
}
