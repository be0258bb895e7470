// Stand-in for the A* Pathfinding Project's IAstarAI: the interface of its movement scripts.
// Only the members the game uses, and the destination they move to.
using UnityEngine;

namespace Pathfinding
{
	public interface IAstarAI
	{
		// Where the agent is going; a new path is searched toward it while canSearch is on.
		Vector3 destination { get; set; }

		bool canMove { get; set; }

		bool canSearch { get; set; }

		float maxSpeed { get; set; }

		bool reachedEndOfPath { get; }

		void Teleport(Vector3 newPosition, bool clearPath = true);
	}
}
