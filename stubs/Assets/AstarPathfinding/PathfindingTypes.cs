// Stand-in for the A* Pathfinding Project's data types that the project's own Pathfinding files
// name (graphs, nodes, paths, scan progress, serialization). No graph is built, so they hold
// little or nothing.
using UnityEngine;

namespace Pathfinding
{
	/// <summary>
	/// How far a scan has come (0 to 1), and what it is doing.
	/// </summary>
	public struct Progress
	{
		public readonly float progress;
		public readonly string description;

		public Progress(float progress, string description)
		{
			this.progress = progress;
			this.description = description;
		}

		public override string ToString()
		{
			return progress.ToString("0.0") + " " + description;
		}
	}

	/// <summary>
	/// A point in millimetres, as A* keeps node positions.
	/// </summary>
	public struct Int3
	{
		public int x;
		public int y;
		public int z;

		public Int3(int x, int y, int z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}
	}

	/// <summary>
	/// Where a linecast hit the edge of a graph.
	/// </summary>
	public struct GraphHitInfo
	{
		public Vector3 origin;
		public Vector3 point;
		public GraphNode node;
	}

	public class GraphNode
	{
	}

	public class NavGraph
	{
	}

	public class Path
	{
	}
}

namespace Pathfinding.Serialization
{
	public class GraphSerializationContext
	{
	}
}

namespace Pathfinding.Util
{
	public class GraphTransform
	{
	}
}
