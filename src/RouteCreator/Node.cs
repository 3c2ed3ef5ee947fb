/*
 * Base of the route-building tree. Each node receives its parent and the shared route, editor,
 * lanes and dependency solver through Create. Expand or Rebuild then sets its lane and point,
 * names it and resets its handler map. User input travels as an Upstream from a clicked node up
 * through its ancestors. Nodes that own children map each child to a handler and run it when an
 * upstream keyed to that child arrives.
 */
using System.Collections.Generic;
using UnityEngine;
using RouteCreator.UI;
using TrainingManager;

namespace RouteCreator
{
    public abstract class Node : MonoBehaviour
    {
        [SerializeField]
        private string prefix = string.Empty;

        public Node Parent { get; private set; }

        /// <summary>
        /// MEANINGLESS_ID means no lane or no point, and the lookups for it are skipped.
        /// </summary>
        public int LaneId { get; private set; } = MEANINGLESS_ID;
        public int PointId { get; private set; } = MEANINGLESS_ID;

        protected IDependencySolver dependencySolver;
        protected Route route;
        protected IRouteEditor routeEditor;
        protected TSLaneInfo[] lanes;
        protected TSLaneInfo MyLane { get; private set; }
        protected TSPoints MyPoint { get; private set; }
        private Dictionary<Node, UpstreamHandler> upstreamHandlerMap;

        public const int MEANINGLESS_ID = -1;

        protected internal void Create(Node parent, Route route,IRouteEditor routeEditor,TSLaneInfo[] lanes, DependencySolver dependencySolver)
        {
            Parent = parent;
            this.route = route;
            this.routeEditor = routeEditor;
            this.lanes = lanes;
            this.dependencySolver = dependencySolver;
        }

        protected internal virtual void Expand(ExpandStream expandStream)
        {
            SetId(expandStream.LaneId, expandStream.PointId);
            SetName();
            Init();
        }

        private void SetId(int laneId, int pointId)
        {
            LaneId = laneId;
            PointId = pointId;
            // With laneId -1, MyLane keeps its previous value, which is null on a new node.
            // MyPoint is set only when both ids are real.
            if (LaneId != MEANINGLESS_ID)
            {
                MyLane = lanes[laneId];
            }
            if (MyLane != null && PointId != MEANINGLESS_ID)
            {
                MyPoint = MyLane.points[pointId];
            }
        }

        private void SetName()
        {
            name = $"{prefix}: Lane: {LaneId} Point: {PointId}";
        }

        protected virtual void Init()
        {
            // The map is replaced on every Expand and Rebuild, so handlers must be registered
            // after the base call, and earlier registrations are dropped.
            upstreamHandlerMap = new Dictionary<Node, UpstreamHandler>();
        }

        protected internal abstract void EvaluateRouteUpstream(Upstream upstream);

        protected void RegisterUpstreamHandler(Node node, UpstreamHandler handler)
        {
            // Dictionary.Add throws if the same child is registered twice within one cycle.
            upstreamHandlerMap.Add(node, handler);
        }

        protected void ExecuteUpstreamHandler(Upstream upstream)
        {
            // Upstreams from unregistered nodes are ignored.
            if (upstreamHandlerMap.ContainsKey(upstream.Node))
            {
                upstreamHandlerMap[upstream.Node](upstream);
            }

        }

        protected internal virtual void Rebuild(RebuildStream rebuildStream)
        {
            SetId(rebuildStream.LaneId, rebuildStream.PointId);
            SetName();
            Init();
        }

        protected T Create<T>() where T : Node
        {
            // The dependency solver handles construction, including setting the parent and the
            // shared references.
            return dependencySolver.Create<T>(this);
        }

        protected delegate void UpstreamHandler(Upstream upstream);

        protected Node GetRoot()
        {
            Node node = this;
            while (node.Parent != null)
            {
                node = node.Parent;
            }
            return node;
        }

        protected internal void Collapse()
        {
            // Unity destroys the object at the end of the frame, not immediately.
            Destroy(gameObject);
        }
    }
}
