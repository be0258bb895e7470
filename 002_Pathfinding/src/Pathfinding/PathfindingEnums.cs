/*
 * Shared enumerations and callback delegate types for the pathfinding code, covering graph,
 * heuristic, path state and logging options.
 */
namespace Pathfinding
{
    public enum CloseToDestinationMode
    {
        Stop, ContinueToExactDestination
    }

    public enum ColliderType
    {
        Sphere, Capsule, Ray
    }

    public enum GraphDebugMode
    {
        Areas, G, H, F, Penalty, Connections, Tags
    }

    /// <summary>
    /// Values act like bits: SeparateAndUnityInit is 3, that is SeparateThread (1) plus UnityInit
    /// (2), and UnityPost is 4; UnityThread is 0 and sets no bit.
    /// </summary>
    public enum GraphUpdateThreading
    {
        UnityThread = 0,
        SeparateThread = 1,
        UnityInit = 2,
        UnityPost = 4,
        SeparateAndUnityInit = 3
    }

    public enum Heuristic
    {
        Manhattan, DiagonalManhattan, Euclidean, None
    }

    public enum HeuristicOptimizationMode
    {
        None, Random, RandomSpreadOut, Custom
    }

    public enum InspectorGridMode
    {
        Grid, IsometricGrid, Hexagonal, Advanced
    }

    public enum NumNeighbours
    {
        Four, Eight, Six
    }

    public enum PathCompleteState
    {
        NotCalculated, Error, Complete, Partial
    }

    public enum PathLog
    {
        None, Normal, Heavy, InGame, OnlyErrors
    }

    public enum PathState
    {
        Created, PathQueue, Processing, ReturnQueue, Returned
    }

    public enum RayDirection
    {
        Up, Down, Both
    }

    /// <summary>
    /// Stored in a byte; Colinear is 0, so a default Side is Colinear.
    /// </summary>
    public enum Side : byte
    {
        Colinear = 0, Left = 1, Right = 2
    }

    /// <summary>
    /// Callback signatures that take a graph, a path, the AstarPath script or a Progress value.
    /// </summary>
    public delegate void OnGraphDelegate(NavGraph graph);
    public delegate void OnPathDelegate(Path p);
    public delegate void OnScanDelegate(AstarPath script);
    public delegate void OnScanStatus(Progress progress);
}
