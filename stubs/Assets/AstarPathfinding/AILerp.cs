// Stand-in for the A* Pathfinding Project's AILerp: moves its object along the path to the
// destination (or to the AIDestinationSetter's target) at maxSpeed. No graph is built, so a search
// is done at once and the path is the straight line to the destination as it was at that search.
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
		private Vector3 m_PathEnd;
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
			m_PathEnd = m_Destination;
			m_HasPath = true;
			m_ReachedEndOfPath = IsAtEnd();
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

			// The object keeps its own depth; the path is followed in the plane of the map.
			Vector3 pos = transform.position;
			Vector2 toEnd = new Vector2(m_PathEnd.x - pos.x, m_PathEnd.y - pos.y);
			float step = m_MaxSpeed * Time.deltaTime;
			if (toEnd.magnitude <= step)
			{
				transform.position = new Vector3(m_PathEnd.x, m_PathEnd.y, pos.z);
				m_ReachedEndOfPath = true;
			}
			else if (step > 0)
			{
				Vector2 move = toEnd.normalized * step;
				transform.position = new Vector3(pos.x + move.x, pos.y + move.y, pos.z);
			}
		}

		private bool IsAtEnd()
		{
			Vector3 pos = transform.position;
			return new Vector2(m_PathEnd.x - pos.x, m_PathEnd.y - pos.y).magnitude <= ARRIVE_DISTANCE;
		}
	}
}
