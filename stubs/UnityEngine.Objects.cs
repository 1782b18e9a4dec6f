// Stand-in for the Unity engine (UnityEngine, 4.x script API): objects, game objects, components,
// transforms and the value types the scripts use. Not Unity's code; only what src/ and the example call.
using System;
using System.Collections;
using System.Collections.Generic;
using StandIn;

namespace UnityEngine
{
	public class Object
	{
		string objectName = string.Empty;
		internal bool destroyed;

		public virtual string name { get { return objectName; } set { objectName = value; } }

		static bool IsNull(Object o)
		{
			return ReferenceEquals(o, null) || o.destroyed;
		}

		// A destroyed object compares equal to null, as in Unity.
		public static bool operator ==(Object a, Object b)
		{
			return IsNull(a) ? IsNull(b) : !IsNull(b) && ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public static implicit operator bool(Object o)
		{
			return !IsNull(o);
		}

		/// <summary>
		/// Compares references only, so a destroyed object is not Equals to null here; Unity's
		/// Equals, like its ==, treats a destroyed object as null.
		/// </summary>
		public override bool Equals(object o)
		{
			return ReferenceEquals(this, o);
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		public static void Destroy(Object obj)
		{
			Destroy(obj, 0);
		}

		// Takes effect at the end of the frame, or after t seconds of game time.
		public static void Destroy(Object obj, float t)
		{
			if (!IsNull(obj))
			{
				Player.ScheduleDestroy(obj, t);
			}
		}

		/// <summary>
		/// Casts the original to GameObject, so passing a component throws here; Unity clones that
		/// component's game object and returns the copied component.
		/// </summary>
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			GameObject copy = ((GameObject)original).Clone(null);
			copy.name = original.name + "(Clone)";
			copy.transform.position = position;
			copy.transform.localRotation = rotation;
			return copy;
		}
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public readonly Type type;

		public RequireComponent(Type type)
		{
			this.type = type;
		}
	}

	public sealed class GameObject : Object
	{
		public string tag = "Untagged";
		internal readonly List<Component> components = new List<Component>();
		internal bool inScene = true;

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name)
		{
			this.name = name;
			activeSelf = true;
			Attach(new Transform());
			Player.scene.Add(this);
		}

		public Transform transform { get { return (Transform)components[0]; } }
		public bool activeSelf { get; private set; }

		public bool activeInHierarchy
		{
			get
			{
				Transform parent = transform.parent;
				return !destroyed && inScene && activeSelf && (parent == null || parent.gameObject.activeInHierarchy);
			}
		}

		public void SetActive(bool value)
		{
			activeSelf = value;
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type type)
		{
			foreach (RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true))
			{
				if (GetComponent(required.type) == null)
				{
					AddComponent(required.type);
				}
			}
			return Attach((Component)Activator.CreateInstance(type, true));
		}

		Component Attach(Component component)
		{
			component.gameObject = this;
			components.Add(component);
			return component;
		}

		public T GetComponent<T>() where T : Component
		{
			return GetComponent(typeof(T)) as T;
		}

		public Component GetComponent(Type type)
		{
			return components.Find(c => !c.destroyed && type.IsInstanceOfType(c));
		}

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }

		// A copy in the scene: tag, scale, rotation, components with their field values, children.
		internal GameObject Clone(Transform parent)
		{
			GameObject copy = new GameObject(name);
			copy.tag = tag;
			copy.activeSelf = activeSelf;
			copy.transform.localScale = transform.localScale;
			copy.transform.localRotation = transform.localRotation;
			copy.transform.position = parent == null ? transform.position : parent.position + (transform.position - transform.parent.position);
			copy.transform.parent = parent;
			foreach (Component component in components.ToArray())
			{
				if (!(component is Transform) && !component.destroyed)
				{
					copy.Attach(component.Copy());
				}
			}
			for (int i = 0; i < transform.childCount; i++)
			{
				transform.GetChild(i).gameObject.Clone(copy.transform);
			}
			return copy;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		internal bool started;

		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
		public Renderer renderer { get { return gameObject.renderer; } }
		public AudioSource audio { get { return gameObject.audio; } }
		public ParticleSystem particleSystem { get { return gameObject.particleSystem; } }
		public Collider collider { get { return gameObject.collider; } }

		public T GetComponent<T>() where T : Component
		{
			return gameObject.GetComponent<T>();
		}

		// A field-by-field copy for Instantiate; components holding their own state renew it.
		internal virtual Component Copy()
		{
			Component copy = (Component)MemberwiseClone();
			copy.started = false;
			return copy;
		}
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		// Runs to the first yield now, then resumes once a frame until it ends or its object stops.
		public void StartCoroutine(IEnumerator routine)
		{
			if (routine.MoveNext())
			{
				Player.coroutines.Add(new KeyValuePair<MonoBehaviour, IEnumerator>(this, routine));
			}
		}
	}

	public class Transform : Component
	{
		Vector3 worldPosition;
		Transform parentTransform;
		readonly List<Transform> children = new List<Transform>();

		/// <summary>
		/// Scale and rotation are plain fields here, and changing them moves no child, whereas in
		/// Unity a parent's scale and rotation shape each child's world position.
		/// </summary>
		public Vector3 localScale = new Vector3(1, 1, 1);
		public Quaternion localRotation = new Quaternion(0, 0, 0, 1);

		// World space; moving a transform moves its children by the same offset.
		public Vector3 position
		{
			get { return worldPosition; }
			set
			{
				Vector3 offset = value - worldPosition;
				worldPosition = value;
				foreach (Transform child in children)
				{
					child.position = child.position + offset;
				}
			}
		}

		// Setting the parent keeps the world position.
		public Transform parent
		{
			get { return parentTransform; }
			set
			{
				if (parentTransform != null)
				{
					parentTransform.children.Remove(this);
				}
				parentTransform = value;
				if (value != null)
				{
					value.children.Add(this);
				}
			}
		}

		public int childCount { get { return children.Count; } }

		public Transform GetChild(int index)
		{
			return children[index];
		}

		public void Translate(float x, float y, float z)
		{
			position = position + new Vector3(x, y, z);
		}
	}

	public struct Vector2
	{
		public float x, y;

		public Vector2(float x, float y)
		{
			this.x = x;
			this.y = y;
		}

		public static Vector2 zero { get { return new Vector2(0, 0); } }

		public static implicit operator Vector3(Vector2 v)
		{
			return new Vector3(v.x, v.y, 0);
		}
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public Vector3(float x, float y) : this(x, y, 0)
		{
		}

		public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
		public float magnitude { get { return (float)Math.Sqrt(x * x + y * y + z * z); } }

		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }

		public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
		{
			Vector3 toTarget = target - current;
			float distance = toTarget.magnitude;
			return distance <= maxDistanceDelta || distance == 0 ? target : current + toTarget * (maxDistanceDelta / distance);
		}
	}

	public struct Quaternion
	{
		public float x, y, z, w;

		public Quaternion(float x, float y, float z, float w)
		{
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
		}

		public static Quaternion identity { get { return new Quaternion(0, 0, 0, 1); } }
	}

	public struct Color
	{
		public float r, g, b, a;

		public Color(float r, float g, float b, float a)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public Color(float r, float g, float b) : this(r, g, b, 1)
		{
		}

		public static Color white { get { return new Color(1, 1, 1, 1); } }
		public static Color grey { get { return new Color(0.5f, 0.5f, 0.5f, 1); } }
	}

	public struct Rect
	{
		public float x, y, width, height;

		public Rect(float x, float y, float width, float height)
		{
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}
	}

	public static class Mathf
	{
		public const float Deg2Rad = (float)(Math.PI / 180);

		public static float Abs(float f) { return Math.Abs(f); }
		public static int Abs(int i) { return Math.Abs(i); }
		public static float Sin(float f) { return (float)Math.Sin(f); }
		public static float Cos(float f) { return (float)Math.Cos(f); }
		public static int RoundToInt(float f) { return (int)Math.Round(f); }

		// t is clamped to 0..1, so t >= 1 gives b exactly.
		public static float Lerp(float a, float b, float t)
		{
			t = Math.Clamp(t, 0f, 1f);
			return t >= 1 ? b : a + (b - a) * t;
		}
	}

	public static class Time
	{
		internal const float frameTime = 1f / 60f;
		public static float timeScale = 1;
		/// <summary>
		/// deltaTime is a fixed 1/60 s times timeScale, not Unity's measured frame time;
		/// fixedDeltaTime is a fixed 0.02 with no setter, while Unity lets scripts set it.
		/// </summary>
		public static float deltaTime { get { return frameTime * timeScale; } }
		public static float fixedDeltaTime { get { return 0.02f; } }
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed at 540 by 960, unlike Unity, which reports the real screen size.
		/// </summary>
		public static int width { get { return 540; } }
		public static int height { get { return 960; } }
		public static int sleepTimeout;
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
	}

	public static class Application
	{
		/// <summary>
		/// Always false, unlike Unity when running inside its editor.
		/// </summary>
		public static bool isEditor { get { return false; } }
	}

	public static class Debug
	{
		public static void LogError(object message)
		{
			// Prints an "error:" line through the player loop instead of writing to Unity's
			// console.
			Player.Print("error: " + message);
		}
	}

	public static class Handheld
	{
		public static void Vibrate()
		{
			Player.Print("vibrate");
		}
	}
}
