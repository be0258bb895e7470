/*
 * Contracts the pathfinding code programs against: graph internals for scanning and serialization,
 * node enumeration, path modifiers, linecasts, graph transforms, traversal rules, serialized-data
 * upgrades and flood-fill work items.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Pathfinding
{
    public interface IGraphInternals
    {
        void OnDestroy();
        void DestroyAllNodes();
        /// <summary>
        /// Returns a sequence of Progress values, so the caller steps through the scan by
        /// enumerating it and can report each value.
        /// </summary>
        IEnumerable<Progress> ScanInternal();
        void SerializeExtraInfo(Pathfinding.Serialization.GraphSerializationContext ctx);
        void DeserializeExtraInfo(Pathfinding.Serialization.GraphSerializationContext ctx);
        void PostDeserialization(Pathfinding.Serialization.GraphSerializationContext ctx);
        void DeserializeSettingsCompatibility(Pathfinding.Serialization.GraphSerializationContext ctx);
    }

    public interface INavmesh
    {
        void GetNodes(Action<GraphNode> del);
    }

    public interface IPathModifier
    {
        int Order { get; }

        void Apply(Path path);
        void PreProcess(Path path);
    }

    public interface IRaycastableGraph
    {
        bool Linecast(Vector3 start, Vector3 end);
        bool Linecast(Vector3 start, Vector3 end, GraphNode hint);
        bool Linecast(Vector3 start, Vector3 end, GraphNode hint, out GraphHitInfo hit);
        /// <summary>
        /// The overloads add, in turn, a starting node hint, an out GraphHitInfo for the hit, and a
        /// list that collects traced nodes.
        /// </summary>
        bool Linecast(Vector3 start, Vector3 end, GraphNode hint, out GraphHitInfo hit, List<GraphNode> trace);
    }

    public interface ITransformedGraph
    {
        Pathfinding.Util.GraphTransform transform { get; }
    }

    public interface ITraversalProvider
    {
        bool CanTraverse(Path path, GraphNode node);
        /// <summary>
        /// The cost is unsigned, so an implementation cannot return a negative value.
        /// </summary>
        uint GetTraversalCost(Path path, GraphNode node);
    }

    public interface IVersionedMonoBehaviourInternal
    {
        int OnUpgradeSerializedData(int version, bool unityThread);
    }

    public interface IWorkItemContext
    {
        void QueueFloodFill();
        void EnsureValidFloodFill();
    }
}
