// Stand-in for Unity's 2D physics (colliders, rigidbodies, casts, layers) and the Ray and Plane geometry. Bodies keep plain values and nothing moves; casts hit nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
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

	/// <summary>The layers the project defines are not known here: only Unity's built-in ones have names.</summary>
	public struct LayerMask
	{
		private static readonly string[] s_Names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };

		private int m_Mask;

		public int value { get { return m_Mask; } set { m_Mask = value; } }

		public static implicit operator int(LayerMask mask) { return mask.m_Mask; }

		public static implicit operator LayerMask(int intVal) { return new LayerMask { m_Mask = intVal }; }

		public static string LayerToName(int layer) { return layer >= 0 && layer < s_Names.Length ? s_Names[layer] : ""; }

		public static int NameToLayer(string layerName)
		{
			if (string.IsNullOrEmpty(layerName)) return -1;
			return Array.IndexOf(s_Names, layerName);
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

	/// <summary>No physics world is simulated: every cast hits nothing.</summary>
	public static class Physics2D
	{
		public const int DefaultRaycastLayers = ~(1 << 2);
		public const int AllLayers = ~0;

		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			return new RaycastHit2D();
		}

		public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			return new RaycastHit2D[0];
		}

		public static RaycastHit2D[] BoxCastAll(Vector2 origin, Vector2 size, float angle, Vector2 direction, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			return new RaycastHit2D[0];
		}

		public static Collider2D OverlapPoint(Vector2 point, int layerMask = DefaultRaycastLayers) { return null; }

		public static Collider2D[] OverlapPointAll(Vector2 point, int layerMask = DefaultRaycastLayers) { return new Collider2D[0]; }
	}
}
