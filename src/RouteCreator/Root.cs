/*
 * Top of the tree and of the route workflow. First every lane is shown. Picking a point opens a
 * lane from there, and when that lane chain completes the route is reversed, announced through
 * onRouteCompleted and shown by a RouteVisor. Choosing edit on the visor rebuilds editable lanes
 * from the stored route, starting at its first entry.
 */
using System;
using UnityEngine;

namespace RouteCreator
{
    public class Root : Node
    {
        public Route Route { get { return route; } }
        public event Action<Route> onRouteCompleted;

        protected internal override void Expand(ExpandStream expandStream)
        {
            base.Expand(expandStream);

            var allLanes = Create<AllLanes>();
            allLanes.Expand(new ExpandStream(MEANINGLESS_ID, MEANINGLESS_ID));

            RegisterUpstreamHandler(allLanes, CreateLane);
        }

        protected internal override void EvaluateRouteUpstream(Upstream upstream)
        {
            ExecuteUpstreamHandler(upstream);
        }

        private void CreateLane(Upstream upstream)
        {
            // Replaces the all-lanes view with a lane that starts at the clicked point.
            upstream.Node.Collapse();

            var newLane = Create<LaneFromNode>();
            newLane.Expand(new ExpandStream(upstream.LaneId, upstream.PointId));

            RegisterUpstreamHandler(newLane, CompleteAndVisualizeRoute);
        }

        private void CompleteAndVisualizeRoute(Upstream upstream)
        {
            upstream.Node.Collapse();

            // Lanes add their segments from the last lane back to the first, so reversing puts the
            // route in travel order.
            route.Reverse();

            onRouteCompleted?.Invoke(Route);

            CreateRouteVisor();
        }

        private void CreateRouteVisor()
        {
            var routeVisor = Create<RouteVisor>();
            routeVisor.Expand(new ExpandStream(MEANINGLESS_ID, MEANINGLESS_ID));

            RegisterUpstreamHandler(routeVisor, EditRoute);
        }

        private void EditRoute(Upstream upstream)
        {
            upstream.Node.Collapse();

            // Rebuilds from the stored route, starting at the origin stream.
            var rebuildStream = RebuildStream.CreateOriginStream();
            RebuildWithEditableLanes(rebuildStream);
        }

        protected internal override void Rebuild(RebuildStream rebuildStream)
        {
            // A plain Rebuild shows the finished route rather than editable lanes.
            RebuildWithRouteVisor(rebuildStream);
        }

        public void RebuildWithRouteVisor(RebuildStream rebuildStream)
        {
            base.Rebuild(rebuildStream);

            CreateRouteVisor();
        }

        public void RebuildWithEditableLanes(RebuildStream rebuildStream)
        {
            // Resets this node's handler map, so the visor's registration is gone before the lane
            // is registered.
            base.Rebuild(rebuildStream);

            var laneFromNode = Create<LaneFromNode>();

            // The first route entry's lane and point start the rebuild, so the route must not be
            // empty.
            var rPoint = this.Route[0];

            rebuildStream.LaneId = rPoint.laneId;
            rebuildStream.PointId = rPoint.pointId;

            laneFromNode.Rebuild(rebuildStream);
            RegisterUpstreamHandler(laneFromNode, CompleteAndVisualizeRoute);
        }
    }
}
