/*
 * Shows a lane from a chosen point onward while a route is being built: an aligned first leaf,
 * middle leaves, a LastPoint subtree for the final point and its connectors, and a line through
 * the remaining points. Clicking the first or a middle leaf opens a confirm popup that ends the
 * route at that point. A route finished further along arrives instead from the LastPoint. Either
 * way this lane adds its own segment to the shared route and passes the upstream to its parent, so
 * segments are added from the last lane back to the first. Rebuild recreates the same layout from
 * a stored route.
 */
using System.Linq;
using UnityEngine;

namespace RouteCreator
{
    public class LaneFromNode : Node
    {
        [SerializeField]
        private LineRenderer lineRenderer;

        [SerializeField]
        private Sprite firstNodeSprite;

        [SerializeField]
        private Sprite middleNodeSprite;

        private Node firstNode;

        protected internal override void Expand(ExpandStream expandStream)
        {
            base.Expand(expandStream);

            DrawFirstNode(PointId);
            DrawMiddleNodes(PointId);
            DrawLastNode();
            DrawLine(PointId);
        }

        private void DrawFirstNode(int fromPointId)
        {
            var node = Create<AlignLeaf>();
            node.SetSprite(firstNodeSprite);
            node.Expand(new ExpandStream(LaneId, fromPointId));

            firstNode = node;

            RegisterUpstreamHandler(firstNode, CreateConfirmFromMiddlePoint);
        }

        private void DrawMiddleNodes(int fromPointId)
        {
            // The loop stops before the last point, which the LastPoint child draws. For example,
            // from point 2 of a 6-point lane, middle leaves go on points 3 and 4.
            for (int i = fromPointId + 1; i < MyLane.points.Length - 1; ++i)
            {
                var middleNode = Create<Leaf>();
                middleNode.SetSprite(middleNodeSprite);
                middleNode.Expand(new ExpandStream(LaneId, i));

                RegisterUpstreamHandler(middleNode, CreateConfirmFromMiddlePoint);
            }
        }

        private void DrawLastNode()
        {
            var lastNode = Create<LastPoint>();
            lastNode.Expand(new ExpandStream(LaneId, MEANINGLESS_ID));

            RegisterUpstreamHandler(lastNode, ReturnAllPoints);
        }

        private void DrawLine(int fromPointId)
        {
            int index = fromPointId;
            // The line includes the first point through to the end. For example, from point 2 of a
            // 6-point lane it has 4 positions.
            var linePoints = MyLane.points.Skip(index).Select((p) => p.point).ToArray();

            lineRenderer.positionCount = linePoints.Length;
            lineRenderer.SetPositions(linePoints);
        }

        /// <summary>
        /// Only children registered in this node's map are acted on, and any other upstream stops
        /// here.
        /// </summary>
        protected internal override void EvaluateRouteUpstream(Upstream upstream)
        {
            ExecuteUpstreamHandler(upstream);
        }

        private void CreateConfirmFromMiddlePoint(Upstream upstream)
        {
            var confirmPopup = Create<ConfirmPopup>();
            // The popup carries the clicked leaf's ids, so confirming returns that point as the
            // route's end.
            confirmPopup.Expand(new ExpandStream(upstream.LaneId, upstream.PointId));

            RegisterUpstreamHandler(confirmPopup, ReturnPointsFromMiddle);

            SetConfirmPopup(confirmPopup);
        }

        private void SetConfirmPopup(ConfirmPopup confirmPopup)
        {
            var ui = confirmPopup.GetComponentInChildren<ConfirmPopupUI>();
            if (ui != null)
            {
                // The popup UI's Start runs after this call, so the dialog shows this subtitle.
                ui.Subtitle = "locution_1700";
            }
        }

        /// <summary>
        /// This is the first segment add in the chain, so the route is readied for a new route
        /// before this lane's span is added, from the first leaf to the confirmed point. The outer
        /// lanes then add their spans as the upstream climbs.
        /// </summary>
        private void ReturnPointsFromMiddle(Upstream upstream)
        {
            upstream.Node.Collapse();

            route.BeReadyForANewRoute();
            route.Add(MyLane, LaneId, firstNode.PointId, upstream.PointId);
            upstream.SetUpstreamNode(this);

            Parent.EvaluateRouteUpstream(upstream);
        }

        private void ReturnAllPoints(Upstream upstream)
        {
            // upstream.LaneId is the following lane's id, either set by that lane's
            // ReturnAllPoints or left from its clicked leaf, and First throws if no connector of
            // this lane leads there. upstream.PointId was set by LastPoint to this lane's last
            // index, so the segment covers the rest of the lane.
            var lastConnector = MyLane.connectors.First((c) => c.nextLane == upstream.LaneId);
            route.Add(lastConnector);
            route.Add(MyLane, LaneId, firstNode.PointId, upstream.PointId);

            // Rewritten so that the next lane up can find its connector into this lane.
            upstream.LaneId = LaneId;
            upstream.SetUpstreamNode(this);
            Parent.EvaluateRouteUpstream(upstream);
        }

        protected internal override void Rebuild(RebuildStream rebuildStream)
        {
            // Same layout as Expand, except that the LastPoint is rebuilt with the shared stream
            // so it can continue down the stored route.
            base.Rebuild(rebuildStream);

            DrawFirstNode(PointId);
            DrawMiddleNodes(PointId);
            var lastPoint = Create<LastPoint>();
            // Set only after base.Rebuild has read the ids, so the stream now tells the LastPoint
            // to use this lane with no point.
            rebuildStream.LaneId = LaneId;
            rebuildStream.PointId = MEANINGLESS_ID;
            lastPoint.Rebuild(rebuildStream);

            RegisterUpstreamHandler(lastPoint, ReturnAllPoints);
            DrawLine(PointId);
        }
    }
}
