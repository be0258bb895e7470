/*
 * Line as point plus direction; movement plane is XZ or XY.
 */
using UnityEngine;

namespace Pathfinding.RVO
{
    public struct Line
    {
        public Vector2 point;
        public Vector2 dir;
    }

    public enum MovementPlane
    {
        XZ, XY
    }
}
