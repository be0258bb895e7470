// Stand-in for the A* Pathfinding Project's Seeker: the component that asks for paths. The
// stand-in movement script (AILerp) finds its own way, so the Seeker holds nothing.
using UnityEngine;

public class Seeker : MonoBehaviour
{
}
