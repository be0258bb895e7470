// Stand-in for Unity's 2D physics (colliders, rigidbodies, casts, layers, trigger messages) and the
// Ray and Plane geometry. Plain but real: colliders have world shapes (the object's position, rotation
// and scale, the collider's offset and size), casts and point tests find them, and each fixed step
// sends the trigger messages for overlapping colliders. Bodies keep plain values: no forces or contacts.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Physics2D gathers the colliders for each query afresh: those Engine.FindObjectsOfType
	/// returns that are enabled and whose layer bit is in the mask. Casts and point tests run
	/// against each collider's WorldPaths, which Collider2D builds from the subclass's LocalPaths
	/// plus its offset, passed through the transform. Simulate is the only code that keeps state
	/// from one call to the next. s_Touching holds the previous step's pairs, which decides between
	/// Enter, Stay and Exit, and Reset empties it.
	/// </summary>
	public struct Ray
	{
		private Vector3 m_Origin;
		private Vector3 m_Direction;

		public Ray(Vector3 origin, Vector3 direction)
		{
			m_Origin = origin;
			m_Direction = direction.normalized;
		}

		public Vector3 origin { get { return m_Origin; } set { m_Origin = value; } }
		public Vector3 direction { get { return m_Direction; } set { m_Direction = value.normalized; } }

		public Vector3 GetPoint(float distance) { return m_Origin + m_Direction * distance; }
	}

	public struct Plane
	{
		private Vector3 m_Normal;
		private float m_Distance;

		public Plane(Vector3 inNormal, Vector3 inPoint)
		{
			m_Normal = inNormal.normalized;
			m_Distance = -Vector3.Dot(m_Normal, inPoint);
		}

		public Vector3 normal { get { return m_Normal; } }
		public float distance { get { return m_Distance; } }

		public float GetDistanceToPoint(Vector3 point) { return Vector3.Dot(m_Normal, point) + m_Distance; }

		/// <summary>Where the ray meets the plane, as Unity computes it: false when parallel or behind the origin.</summary>
		public bool Raycast(Ray ray, out float enter)
		{
			float vdot = Vector3.Dot(ray.direction, m_Normal);
			float ndot = -Vector3.Dot(ray.origin, m_Normal) - m_Distance;
			if (Mathf.Approximately(vdot, 0f))
			{
				enter = 0f;
				return false;
			}
			enter = ndot / vdot;
			return enter > 0f;
		}
	}

	/// <summary>Layers are named as the project's settings name them (Engine.LayerNames).</summary>
	public struct LayerMask
	{
		private int m_Mask;

		public int value { get { return m_Mask; } set { m_Mask = value; } }

		public static implicit operator int(LayerMask mask) { return mask.m_Mask; }

		public static implicit operator LayerMask(int intVal) { return new LayerMask { m_Mask = intVal }; }

		public static string LayerToName(int layer) { return layer >= 0 && layer < Engine.LayerNames.Length ? Engine.LayerNames[layer] : ""; }

		public static int NameToLayer(string layerName)
		{
			if (string.IsNullOrEmpty(layerName)) return -1;
			return Array.IndexOf(Engine.LayerNames, layerName);
		}

		public static int GetMask(params string[] layerNames)
		{
			int mask = 0;
			foreach (var n in layerNames)
			{
				int layer = NameToLayer(n);
				if (layer != -1) mask |= 1 << layer;
			}
			return mask;
		}
	}

	public class Collider2D : Behaviour
	{
		public Vector2 offset { get; set; }
		public bool isTrigger { get; set; }

		public Rigidbody2D attachedRigidbody { get { return gameObject == null ? null : GetComponentInParent<Rigidbody2D>(); } }

		/// <summary>The world box the shape covers (a point at the object for the bare collider).</summary>
		public virtual Bounds bounds { get { return new Bounds(transform.TransformPoint(offset), Vector3.zero); } }

		/// <summary>The shape's outlines in local space, before the offset.</summary>
		internal virtual List<Vector2[]> LocalPaths() { return new List<Vector2[]>(); }

		/// <summary>The shape's outlines in world space.</summary>
		internal List<Vector2[]> WorldPaths()
		{
			var paths = new List<Vector2[]>();
			foreach (var path in LocalPaths())
			{
				var world = new Vector2[path.Length];
				for (int i = 0; i < path.Length; i++) world[i] = transform.TransformPoint(path[i] + offset);
				paths.Add(world);
			}
			return paths;
		}

		/// <summary>Whether the world point lies inside the shape (even-odd over its outlines).</summary>
		public bool OverlapPoint(Vector2 point) { return Physics2D.Inside(WorldPaths(), point); }

		protected Bounds WorldBounds(Vector2 min, Vector2 max)
		{
			Vector3 a = transform.TransformPoint(min + offset), b = transform.TransformPoint(max + offset);
			var lo = new Vector3(Math.Min(a.x, b.x), Math.Min(a.y, b.y), transform.position.z);
			var hi = new Vector3(Math.Max(a.x, b.x), Math.Max(a.y, b.y), transform.position.z);
			return new Bounds((lo + hi) * 0.5f, hi - lo);
		}
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size { get; set; } = Vector2.one;

		public override Bounds bounds { get { return WorldBounds(size * -0.5f, size * 0.5f); } }

		internal override List<Vector2[]> LocalPaths()
		{
			Vector2 h = size * 0.5f;
			return new List<Vector2[]> { new[] { new Vector2(-h.x, -h.y), new Vector2(h.x, -h.y), new Vector2(h.x, h.y), new Vector2(-h.x, h.y) } };
		}
	}

	public class PolygonCollider2D : Collider2D
	{
		private List<Vector2[]> m_Paths = new List<Vector2[]>
		{
			new[] { new Vector2(-0.5f, -0.5f), new Vector2(0.5f, -0.5f), new Vector2(0.5f, 0.5f), new Vector2(-0.5f, 0.5f) },
		};

		public int pathCount
		{
			get { return m_Paths.Count; }
			set
			{
				var paths = new List<Vector2[]>();
				for (int i = 0; i < value; i++) paths.Add(i < m_Paths.Count ? m_Paths[i] : new Vector2[0]);
				m_Paths = paths;
			}
		}

		public Vector2[] points
		{
			get { return m_Paths.Count > 0 ? (Vector2[])m_Paths[0].Clone() : new Vector2[0]; }
			set
			{
				m_Paths = new List<Vector2[]> { (Vector2[])(value ?? new Vector2[0]).Clone() };
			}
		}

		public Vector2[] GetPath(int index) { return (Vector2[])m_Paths[index].Clone(); }

		public void SetPath(int index, Vector2[] points)
		{
			if (index >= m_Paths.Count) pathCount = index + 1;
			m_Paths[index] = (Vector2[])(points ?? new Vector2[0]).Clone();
		}

		public void SetPath(int index, List<Vector2> points) { SetPath(index, points.ToArray()); }

		public int GetTotalPointCount()
		{
			int count = 0;
			foreach (var p in m_Paths) count += p.Length;
			return count;
		}

		internal override List<Vector2[]> LocalPaths() { return m_Paths; }

		public override Bounds bounds
		{
			get
			{
				bool any = false;
				Vector2 min = Vector2.zero, max = Vector2.zero;
				foreach (var path in m_Paths)
				{
					foreach (var p in path)
					{
						min = any ? new Vector2(Math.Min(min.x, p.x), Math.Min(min.y, p.y)) : p;
						max = any ? new Vector2(Math.Max(max.x, p.x), Math.Max(max.y, p.y)) : p;
						any = true;
					}
				}
				return WorldBounds(min, max);
			}
		}
	}

	public enum ForceMode2D { Force = 0, Impulse = 1 }

	public enum RigidbodyType2D { Dynamic = 0, Kinematic = 1, Static = 2 }

	/// <summary>A body keeps its values; forces change its velocity as one step would, but nothing moves it.</summary>
	public sealed class Rigidbody2D : Component
	{
		public bool simulated { get; set; } = true;
		public Vector2 velocity { get; set; }
		public float angularVelocity { get; set; }
		public float mass { get; set; } = 1f;
		public float gravityScale { get; set; } = 1f;
		public RigidbodyType2D bodyType { get; set; }
		public bool isKinematic { get { return bodyType == RigidbodyType2D.Kinematic; } set { bodyType = value ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic; } }

		public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
		{
			if (!simulated || mass <= 0f) return;
			velocity += force / mass * (mode == ForceMode2D.Impulse ? 1f : Time.deltaTime);
		}

		public void AddTorque(float torque, ForceMode2D mode = ForceMode2D.Force)
		{
			if (!simulated || mass <= 0f) return;
			angularVelocity += torque / mass * (mode == ForceMode2D.Impulse ? 1f : Time.deltaTime);
		}
	}

	public struct RaycastHit2D
	{
		private Collider2D m_Collider;

		public RaycastHit2D(Collider2D collider, Vector2 point, Vector2 normal, float distance)
		{
			m_Collider = collider;
			this.point = point;
			this.normal = normal;
			this.distance = distance;
		}

		public Collider2D collider { get { return m_Collider; } }
		public Transform transform { get { return m_Collider != null ? m_Collider.transform : null; } }
		public Rigidbody2D rigidbody { get { return m_Collider != null ? m_Collider.attachedRigidbody : null; } }
		public Vector2 point { get; set; }
		public Vector2 normal { get; set; }
		public float distance { get; set; }

		public static implicit operator bool(RaycastHit2D hit) { return hit.m_Collider != null; }
	}

	/// <summary>Casts and point tests over the enabled colliders of active objects, and the trigger messages.</summary>
	public static class Physics2D
	{
		public const int DefaultRaycastLayers = ~(1 << 2);
		public const int AllLayers = ~0;

		private const float Far = 100000f;

		// The trigger pairs that overlapped at the last step.
		private static HashSet<(Collider2D, Collider2D)> s_Touching = new HashSet<(Collider2D, Collider2D)>();

		private static List<Collider2D> Colliders(int layerMask)
		{
			var list = new List<Collider2D>();
			foreach (Collider2D c in Engine.FindObjectsOfType(typeof(Collider2D)))
			{
				if (c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0) list.Add(c);
			}
			return list;
		}

		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			var hits = RaycastAll(origin, direction, distance, layerMask);
			return hits.Length > 0 ? hits[0] : new RaycastHit2D();
		}

		/// <summary>The colliders the ray meets, nearest first; a zero direction is a point test.</summary>
		public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			var hits = new List<RaycastHit2D>();
			Vector2 end = origin + direction.normalized * Math.Min(distance, Far);
			foreach (var c in Colliders(layerMask))
			{
				var paths = c.WorldPaths();
				float t = direction == Vector2.zero ? (Inside(paths, origin) ? 0f : -1f) : Enter(paths, origin, end);
				// The hit normal is the reversed ray direction, whatever edge is met, unlike
				// Unity, which gives the surface normal at the hit point.
				if (t >= 0f) hits.Add(new RaycastHit2D(c, Vector2.Lerp(origin, end, t), -direction.normalized, (end - origin).magnitude * t));
			}
			hits.Sort((a, b) => a.distance.CompareTo(b.distance));
			return hits.ToArray();
		}

		/// <summary>The colliders a box meets on its way (the box kept upright).</summary>
		public static RaycastHit2D[] BoxCastAll(Vector2 origin, Vector2 size, float angle, Vector2 direction, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			var hits = new List<RaycastHit2D>();
			Vector2 end = origin + direction.normalized * Math.Min(distance, Far);
			foreach (var c in Colliders(layerMask))
			{
				// The collider's box grown by half the cast box, met by the box's centre.
				Bounds b = c.bounds;
				Vector2 min = (Vector2)b.min - size * 0.5f, max = (Vector2)b.max + size * 0.5f;
				var grown = new List<Vector2[]> { new[] { min, new Vector2(max.x, min.y), max, new Vector2(min.x, max.y) } };
				// The test uses the collider's axis-aligned bounds, so a polygon or a turned box
				// is met as its whole bounding box, and the angle argument is never read. Unity
				// instead casts the turned box against the real shape.
				float t = Inside(grown, origin) ? 0f : Enter(grown, origin, end);
				if (t >= 0f) hits.Add(new RaycastHit2D(c, Vector2.Lerp(origin, end, t), -direction.normalized, (end - origin).magnitude * t));
			}
			hits.Sort((a, b) => a.distance.CompareTo(b.distance));
			return hits.ToArray();
		}

		public static Collider2D OverlapPoint(Vector2 point, int layerMask = DefaultRaycastLayers)
		{
			var all = OverlapPointAll(point, layerMask);
			return all.Length > 0 ? all[0] : null;
		}

		public static Collider2D[] OverlapPointAll(Vector2 point, int layerMask = DefaultRaycastLayers)
		{
			return Colliders(layerMask).FindAll(c => c.OverlapPoint(point)).ToArray();
		}

		/// <summary>One fixed step: trigger messages to both objects of each overlapping pair where one is a trigger.</summary>
		internal static void Simulate()
		{
			var colliders = Colliders(AllLayers);
			var shapes = colliders.ConvertAll(c => c.WorldPaths());
			var touching = new HashSet<(Collider2D, Collider2D)>();
			for (int i = 0; i < colliders.Count; i++)
			{
				for (int j = i + 1; j < colliders.Count; j++)
				{
					Collider2D a = colliders[i], b = colliders[j];
					// Any pair with a trigger counts even when neither object has a Rigidbody2D,
					// unlike Unity, where two colliders without bodies never meet. Pairs of solid
					// colliders get no collision messages here.
					if ((a.isTrigger || b.isTrigger) && a.gameObject != b.gameObject && Overlap(shapes[i], shapes[j])) touching.Add((a, b));
				}
			}
			foreach (var pair in touching) SendPair(pair, s_Touching.Contains(pair) ? "OnTriggerStay2D" : "OnTriggerEnter2D");
			foreach (var pair in s_Touching) if (!touching.Contains(pair) && pair.Item1 != null && pair.Item2 != null) SendPair(pair, "OnTriggerExit2D");
			s_Touching = touching;
		}

		internal static void Reset() { s_Touching.Clear(); }

		private static void SendPair((Collider2D a, Collider2D b) pair, string message)
		{
			foreach (var c in pair.a.gameObject.GetComponents<MonoBehaviour>()) if (pair.a != null && pair.b != null) Engine.Send(c, message, pair.b);
			foreach (var c in pair.b.gameObject.GetComponents<MonoBehaviour>()) if (pair.a != null && pair.b != null) Engine.Send(c, message, pair.a);
		}

		internal static bool Inside(List<Vector2[]> paths, Vector2 p)
		{
			bool inside = false;
			foreach (var path in paths)
			{
				for (int i = 0, j = path.Length - 1; i < path.Length; j = i++)
				{
					if ((path[i].y > p.y) != (path[j].y > p.y) && p.x < (path[j].x - path[i].x) * (p.y - path[i].y) / (path[j].y - path[i].y) + path[i].x) inside = !inside;
				}
			}
			return inside;
		}

		// Where the segment first enters the shape, as a fraction of its length; -1 if it does not.
		private static float Enter(List<Vector2[]> paths, Vector2 from, Vector2 to)
		{
			if (Inside(paths, from)) return 0f;
			float best = -1f;
			foreach (var path in paths)
			{
				for (int i = 0, j = path.Length - 1; i < path.Length; j = i++)
				{
					float t = Cross(from, to, path[j], path[i]);
					if (t >= 0f && (best < 0f || t < best)) best = t;
				}
			}
			return best;
		}

		// The fraction along p-q where it crosses the edge a-b; -1 if it does not.
		private static float Cross(Vector2 p, Vector2 q, Vector2 a, Vector2 b)
		{
			Vector2 r = q - p, e = b - a;
			float d = r.x * e.y - r.y * e.x;
			if (Math.Abs(d) < 1e-9f) return -1f;
			Vector2 ap = a - p;
			float t = (ap.x * e.y - ap.y * e.x) / d, u = (ap.x * r.y - ap.y * r.x) / d;
			return t >= 0f && t <= 1f && u >= 0f && u <= 1f ? t : -1f;
		}

		private static bool Overlap(List<Vector2[]> a, List<Vector2[]> b)
		{
			foreach (var path in a) foreach (var p in path) if (Inside(b, p)) return true;
			foreach (var path in b) foreach (var p in path) if (Inside(a, p)) return true;
			foreach (var pa in a)
			{
				for (int i = 0, j = pa.Length - 1; i < pa.Length; j = i++)
				{
					foreach (var pb in b)
					{
						for (int k = 0, l = pb.Length - 1; k < pb.Length; l = k++) if (Cross(pa[j], pa[i], pb[l], pb[k]) >= 0f) return true;
					}
				}
			}
			return false;
		}
	}
}
