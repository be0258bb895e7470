// Stand-in for the A* Pathfinding Project's AstarPath: the scene's pathfinding core. It holds one
// grid graph in the map's plane (x, y): a scan marks the nodes that a collider on the wall layers
// (8 and 12) covers as blocked, and the movement scripts ask it for the shortest path on the grid.
using System;
using System.Collections.Generic;
using Pathfinding;
using UnityEngine;

public class AstarPath : MonoBehaviour
{
	// The AstarPath of the loaded scene (set in Awake, as A* does).
	public static AstarPath active;

	// The grid graph's settings, as the scene holds them: nodes across and down, a node's side and
	// the graph's centre.
	public int width;
	public int depth;
	public float nodeSize = 1f;
	public Vector3 center;

	private const int SCAN_STEPS = 4;
	// Each node is tested with a square just inside it, so a wall on a node's edge leaves the next free.
	private const float NODE_TEST_SIZE = 0.9f;

	private bool[,] m_Blocked;

	void Awake()
	{
		active = this;
	}

	void OnDestroy()
	{
		if (active == this)
		{
			active = null;
		}
	}

	/// <summary>
	/// Rescans the graphs, yielding the progress after each step.
	/// </summary>
	public IEnumerable<Progress> ScanAsync()
	{
		int mask = (1 << 8) | (1 << 12);
		m_Blocked = new bool[width, depth];
		for (int i = 1; i <= SCAN_STEPS; i++)
		{
			// Each step scans its share of the rows.
			for (int z = (i - 1) * depth / SCAN_STEPS; z < i * depth / SCAN_STEPS; z++)
			{
				for (int x = 0; x < width; x++)
				{
					m_Blocked[x, z] = Physics2D.BoxCastAll(NodePosition(x, z), Vector2.one * nodeSize * NODE_TEST_SIZE, 0f, Vector2.zero, 0f, mask).Length > 0;
				}
			}
			yield return new Progress((float)i / SCAN_STEPS, i < SCAN_STEPS ? "Scanning graphs" : "Done");
		}
	}

	/// <summary>
	/// The shortest path on the grid from the node at start to the node at end, as the points to
	/// follow: the centres of the nodes after the start's, ending on end itself. Where end is blocked
	/// or cannot be reached, the path ends on the reachable node nearest to it. Null before a scan.
	/// </summary>
	internal List<Vector3> FindPath(Vector3 start, Vector3 end)
	{
		if (m_Blocked == null || m_Blocked.Length == 0)
		{
			return null;
		}
		int from = NodeIndex(start), to = NodeIndex(end);
		var cost = new float[width * depth];
		var previous = new int[width * depth];
		for (int i = 0; i < cost.Length; i++)
		{
			cost[i] = float.PositiveInfinity;
		}
		cost[from] = 0f;
		previous[from] = -1;
		var open = new PriorityQueue<int, float>();
		open.Enqueue(from, 0f);
		int nearest = from;
		while (open.TryDequeue(out int node, out float priority))
		{
			if (priority > cost[node] + Heuristic(node, to))
			{
				continue;
			}
			if (Heuristic(node, to) < Heuristic(nearest, to))
			{
				nearest = node;
			}
			if (node == to)
			{
				break;
			}
			int nx = node % width, nz = node / width;
			for (int dx = -1; dx <= 1; dx++)
			{
				for (int dz = -1; dz <= 1; dz++)
				{
					// A diagonal step is taken only where both nodes beside it are free, so no wall corner is cut.
					if ((dx == 0 && dz == 0) || !IsFree(nx + dx, nz + dz) || (dx != 0 && dz != 0 && (!IsFree(nx + dx, nz) || !IsFree(nx, nz + dz))))
					{
						continue;
					}
					int next = (nz + dz) * width + nx + dx;
					float nextCost = cost[node] + ((dx != 0 && dz != 0) ? 1.41421356f : 1f);
					if (nextCost < cost[next])
					{
						cost[next] = nextCost;
						previous[next] = node;
						open.Enqueue(next, nextCost + Heuristic(next, to));
					}
				}
			}
		}

		var path = new List<Vector3>();
		for (int node = nearest; node != from; node = previous[node])
		{
			path.Insert(0, NodePosition(node % width, node / width));
		}
		if (nearest == to && !m_Blocked[to % width, to / width])
		{
			if (path.Count > 0)
			{
				path.RemoveAt(path.Count - 1);
			}
			path.Add(end);
		}
		return path;
	}

	private Vector2 NodePosition(int x, int z)
	{
		return new Vector2(center.x + (x + 0.5f - width * 0.5f) * nodeSize, center.y + (z + 0.5f - depth * 0.5f) * nodeSize);
	}

	// The node under a point; a point off the graph takes the nearest node on its edge.
	private int NodeIndex(Vector3 pos)
	{
		int x = Mathf.Clamp(Mathf.FloorToInt((pos.x - center.x) / nodeSize + width * 0.5f), 0, width - 1);
		int z = Mathf.Clamp(Mathf.FloorToInt((pos.y - center.y) / nodeSize + depth * 0.5f), 0, depth - 1);
		return z * width + x;
	}

	private bool IsFree(int x, int z)
	{
		return x >= 0 && z >= 0 && x < width && z < depth && !m_Blocked[x, z];
	}

	// The straight distance between two nodes, in node sides.
	private float Heuristic(int a, int b)
	{
		float dx = a % width - b % width, dz = a / width - b / width;
		return (float)Math.Sqrt(dx * dx + dz * dz);
	}
}
