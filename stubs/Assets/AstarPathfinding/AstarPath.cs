// Stand-in for the A* Pathfinding Project's AstarPath: the scene's pathfinding core. No graph is
// built; a scan only reports its progress over a few steps, one step for each frame the caller waits.
using System.Collections.Generic;
using Pathfinding;
using UnityEngine;

public class AstarPath : MonoBehaviour
{
	// The AstarPath of the loaded scene (set in Awake, as A* does).
	public static AstarPath active;

	private const int SCAN_STEPS = 4;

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
		for (int i = 1; i <= SCAN_STEPS; i++)
		{
			yield return new Progress((float)i / SCAN_STEPS, i < SCAN_STEPS ? "Scanning graphs" : "Done");
		}
	}
}
