// Stand-in for the A* Pathfinding Project's AILerp: moves its object along the path to the
// destination (or to the AIDestinationSetter's target) at maxSpeed. A search is done at once: the
// shortest path on the scene's grid graph (a straight line where the scene has none), followed
// point by point.
using System.Collections.Generic;
using UnityEngine;

namespace Pathfinding
{
	[RequireComponent(typeof(Seeker))]
	public class AILerp : MonoBehaviour, IAstarAI
	{
		private const float ARRIVE_DISTANCE = 0.0001f;

		private bool m_CanMove = true;
		private bool m_CanSearch = true;
		private float m_MaxSpeed = 3f;
		// Nowhere yet, as in A*: no path is searched until a destination is given.
		private Vector3 m_Destination = new Vector3(float.PositiveInfinity, float.PositiveInfinity, float.PositiveInfinity);
		private bool m_HasPath;
		private List<Vector3> m_Path = new List<Vector3>();
		private int m_PathIndex;
		private bool m_ReachedEndOfPath;

		public Vector3 destination
		{
			get { return m_Destination; }
			set { m_Destination = value; }
		}

		public bool canMove
		{
			get { return m_CanMove; }
			set { m_CanMove = value; }
		}

		public bool canSearch
		{
			get { return m_CanSearch; }
			set { m_CanSearch = value; }
		}

		public float maxSpeed
		{
			get { return m_MaxSpeed; }
			set { m_MaxSpeed = value; }
		}

		public bool reachedEndOfPath
		{
			get { return m_ReachedEndOfPath; }
		}

		public bool hasPath
		{
			get { return m_HasPath; }
		}

		/// <summary>
		/// Puts the object at newPosition; with clearPath the current path is dropped.
		/// </summary>
		public void Teleport(Vector3 newPosition, bool clearPath = true)
		{
			if (clearPath)
			{
				m_HasPath = false;
				m_ReachedEndOfPath = false;
			}
			transform.position = newPosition;
		}

		/// <summary>
		/// Searches a path to the destination now.
		/// </summary>
		public void SearchPath()
		{
			if (float.IsPositiveInfinity(m_Destination.x))
			{
				return;
			}
			m_Path = (AstarPath.active != null ? AstarPath.active.FindPath(transform.position, m_Destination) : null) ?? new List<Vector3> { m_Destination };
			m_PathIndex = 0;
			m_HasPath = true;
			m_ReachedEndOfPath = m_Path.Count == 0 || (m_Path.Count == 1 && IsAt(m_Path[0]));
		}

		void Update()
		{
			AIDestinationSetter setter = GetComponent<AIDestinationSetter>();
			if (setter != null && setter.enabled && setter.target != null)
			{
				m_Destination = setter.target.position;
			}

			if (m_CanSearch)
			{
				SearchPath();
			}

			if (!m_CanMove || !m_HasPath || m_ReachedEndOfPath)
			{
				return;
			}

			// The object keeps its own depth; the path is followed in the plane of the map, point by point.
			float step = m_MaxSpeed * Time.deltaTime;
			while (step > 0 && m_PathIndex < m_Path.Count)
			{
				Vector3 pos = transform.position;
				Vector2 toNext = new Vector2(m_Path[m_PathIndex].x - pos.x, m_Path[m_PathIndex].y - pos.y);
				if (toNext.magnitude <= step)
				{
					transform.position = new Vector3(m_Path[m_PathIndex].x, m_Path[m_PathIndex].y, pos.z);
					step -= toNext.magnitude;
					m_PathIndex++;
				}
				else
				{
					Vector2 move = toNext.normalized * step;
					transform.position = new Vector3(pos.x + move.x, pos.y + move.y, pos.z);
					step = 0;
				}
			}
			m_ReachedEndOfPath = m_PathIndex >= m_Path.Count;
		}

		private bool IsAt(Vector3 point)
		{
			Vector3 pos = transform.position;
			return new Vector2(point.x - pos.x, point.y - pos.y).magnitude <= ARRIVE_DISTANCE;
		}
	}
}
