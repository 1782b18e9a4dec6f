// Stand-in for the Unity engine (UnityEngine, 4.x script API): camera, rays and colliders, renderers,
// materials, text, lines and particles. Nothing is drawn; the player loop's `look` prints what shows.
using System;
using System.Collections.Generic;
using System.Linq;
using StandIn;

namespace UnityEngine
{
	// One plain orthographic projection: the view is 2 x orthographicSize world units high.
	public class Camera : Behaviour
	{
		public float orthographicSize = 5;

		/// <summary>
		/// Takes the first live camera whatever its tag, whereas Unity's Camera.main is an enabled
		/// camera tagged MainCamera.
		/// </summary>
		public static Camera main { get { return Player.Live<Camera>().FirstOrDefault(); } }

		float HalfWidth { get { return orthographicSize * Screen.width / Screen.height; } }

		public Vector3 ScreenToWorldPoint(Vector3 point)
		{
			// Ignores the camera's rotation and treats every camera as orthographic; Unity
			// accounts for both.
			Vector3 eye = transform.position;
			return new Vector3(eye.x + (point.x / Screen.width * 2 - 1) * HalfWidth, eye.y + (point.y / Screen.height * 2 - 1) * orthographicSize, eye.z + point.z);
		}

		internal Vector3 WorldToScreenPoint(Vector3 point)
		{
			Vector3 eye = transform.position;
			return new Vector3(((point.x - eye.x) / HalfWidth + 1) / 2 * Screen.width, ((point.y - eye.y) / orthographicSize + 1) / 2 * Screen.height, point.z - eye.z);
		}

		public Ray ScreenPointToRay(Vector3 point)
		{
			// Always points along +z and drops point.z, where Unity's ray follows the camera's
			// facing.
			return new Ray(ScreenToWorldPoint(new Vector3(point.x, point.y, 0)), new Vector3(0, 0, 1));
		}
	}

	public struct Ray
	{
		public Vector3 origin, direction;

		public Ray(Vector3 origin, Vector3 direction)
		{
			this.origin = origin;
			this.direction = direction;
		}
	}

	public struct RaycastHit
	{
		public Collider collider;
	}

	public static class Physics
	{
		// Hits the nearest active collider whose box contains the ray (the rays here run along +z).
		public static bool Raycast(Ray ray, out RaycastHit hit)
		{
			hit = new RaycastHit();
			foreach (Collider candidate in Player.Live<Collider>())
			{
				Vector3 center = candidate.transform.position, size = candidate.WorldSize;
				// The ray's direction is never read and it has no length limit. A box counts when
				// the origin's x and y fall inside it and its far z face is at or beyond the
				// origin, unlike Unity's cast along the direction.
				if (Math.Abs(ray.origin.x - center.x) <= size.x / 2 && Math.Abs(ray.origin.y - center.y) <= size.y / 2 && center.z + size.z / 2 >= ray.origin.z
					&& (hit.collider == null || center.z < hit.collider.transform.position.z))
				{
					hit.collider = candidate;
				}
			}
			return hit.collider != null;
		}
	}

	public class Collider : Component
	{
		internal virtual Vector3 WorldSize { get { return transform.localScale; } }
	}

	public class BoxCollider : Collider
	{
		public Vector3 size = new Vector3(1, 1, 1);

		internal override Vector3 WorldSize
		{
			get { return new Vector3(size.x * transform.localScale.x, size.y * transform.localScale.y, size.z * transform.localScale.z); }
		}
	}

	public struct Bounds
	{
		public Vector3 center, size;
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		Material ownMaterial;

		public Material material
		{
			get { return ownMaterial ?? (ownMaterial = new Material()); }
			set { ownMaterial = value == null ? null : new Material(value); }
		}

		// A text grows with its length, character size and font size; anything else is its scale.
		public Bounds bounds
		{
			get
			{
				TextMesh text = GetComponent<TextMesh>();
				Vector3 size = text == null ? transform.localScale
					: new Vector3(text.text.Length * text.characterSize * text.fontSize * 0.1f, text.characterSize * text.fontSize * 0.1f, 0);
				return new Bounds { center = transform.position, size = size };
			}
		}

		internal override Component Copy()
		{
			Renderer copy = (Renderer)base.Copy();
			copy.ownMaterial = ownMaterial == null ? null : new Material(ownMaterial);
			return copy;
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class Material : Object
	{
		readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
		public Texture mainTexture;

		public Material()
		{
		}

		public Material(Material source)
		{
			colors = new Dictionary<string, Color>(source.colors);
			mainTexture = source.mainTexture;
			name = source.name;
		}

		public Color GetColor(string propertyName)
		{
			Color color;
			return colors.TryGetValue(propertyName, out color) ? color : Color.white;
		}

		public void SetColor(string propertyName, Color color)
		{
			colors[propertyName] = color;
		}
	}

	public class Texture : Object
	{
	}

	public class Texture2D : Texture
	{
	}

	public class Font : Object
	{
		public Material material = new Material();
	}

	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleCenter }

	public enum FontStyle { Normal }

	public class TextMesh : Component
	{
		public string text = string.Empty;
		public TextAnchor anchor;
		public Font font;
		public FontStyle fontStyle;
		public int fontSize;
		public float characterSize = 1;
		public Color color = Color.white;
	}

	// Placed in viewport coordinates: (1, 1) is the top right corner.
	public class GUIText : Behaviour
	{
		public string text = string.Empty;
		public TextAnchor anchor;
		public Font font = new Font();
		public FontStyle fontStyle;
		public int fontSize;
		public Color color = Color.white;
	}

	public class LineRenderer : Renderer
	{
		internal Vector3[] positions = new Vector3[0];
		internal float startWidth, endWidth;
		public bool useWorldSpace = true;

		public void SetVertexCount(int count)
		{
			Array.Resize(ref positions, count);
		}

		public void SetWidth(float start, float end)
		{
			startWidth = start;
			endWidth = end;
		}

		public void SetPosition(int index, Vector3 position)
		{
			if (index < 0 || index >= positions.Length)
			{
				throw new IndexOutOfRangeException("SetPosition index out of bounds!");
			}
			positions[index] = position;
		}

		internal override Component Copy()
		{
			LineRenderer copy = (LineRenderer)base.Copy();
			copy.positions = (Vector3[])positions.Clone();
			return copy;
		}
	}

	// A plain emit-and-expire model: emissionRate particles a second, each living startLifetime
	// seconds. A system that does not loop emits for duration seconds, then stops by itself.
	public class ParticleSystem : Component
	{
		public float startSpeed = 5;
		public float emissionRate = 10;
		public float startLifetime = 1;
		public float duration = 5;
		public bool loop = true;
		public bool enableEmission = true;

		List<float> ages = new List<float>();
		float elapsed, pending;
		bool paused, stopped;

		public bool isPaused { get { return paused; } }
		public bool isStopped { get { return stopped; } }
		public int particleCount { get { return ages.Count; } }

		public void Play()
		{
			paused = false;
			if (stopped)
			{
				stopped = false;
				elapsed = 0;
			}
		}

		public void Pause()
		{
			paused = true;
		}

		// Emission ends; the living particles still expire.
		public void Stop()
		{
			stopped = true;
			paused = false;
		}

		internal void Simulate(float deltaTime)
		{
			if (paused)
			{
				return;
			}
			for (int i = 0; i < ages.Count; i++)
			{
				ages[i] += deltaTime;
			}
			ages.RemoveAll(age => age >= startLifetime);
			if (stopped)
			{
				return;
			}
			elapsed += deltaTime;
			if (enableEmission)
			{
				for (pending += emissionRate * deltaTime; pending >= 1; pending--)
				{
					ages.Add(0);
				}
			}
			if (!loop && elapsed >= duration)
			{
				stopped = true;
			}
		}

		internal override Component Copy()
		{
			ParticleSystem copy = (ParticleSystem)base.Copy();
			copy.ages = new List<float>();
			copy.elapsed = copy.pending = 0;
			copy.paused = copy.stopped = false;
			return copy;
		}
	}
}
