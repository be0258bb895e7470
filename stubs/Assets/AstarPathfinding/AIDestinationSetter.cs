// Stand-in for the A* Pathfinding Project's AIDestinationSetter: each frame it gives the
// movement script on the same object the position of its target as the destination.
using UnityEngine;

namespace Pathfinding
{
	// The game's characters carry AILerp: requiring it lets a placeholder character get one, so
	// GetComponent<IAstarAI>() finds it.
	[RequireComponent(typeof(AILerp))]
	public class AIDestinationSetter : MonoBehaviour
	{
		// Set by the game's code; no scene data fills it.
		[System.NonSerialized]
		public Transform target;

		private IAstarAI m_AI;

		void OnEnable()
		{
			m_AI = GetComponent<IAstarAI>();
		}

		void Update()
		{
			if (target != null && m_AI != null)
			{
				m_AI.destination = target.position;
			}
		}
	}
}
