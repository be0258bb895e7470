/*
 * Interfaces for pooled objects, for mapping world points to a 2D plane and back with elevation,
 * and for transforming positions both ways.
 */
using UnityEngine;

namespace Pathfinding.Util
{
    public interface IAstarPooledObject
    {
        void OnEnterPool();
    }

    public interface IMovementPlane
    {
        Vector2 ToPlane(Vector3 p);
        Vector2 ToPlane(Vector3 p, out float elevation);
        Vector3 ToWorld(Vector2 p, float elevation = 0f);
    }

    public interface ITransform
    {
        Vector3 Transform(Vector3 position);
        Vector3 InverseTransform(Vector3 position);
    }
}
