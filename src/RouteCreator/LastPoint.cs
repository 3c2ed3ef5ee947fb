/*
 * Handles a lane's final point with a leaf on the last point and a Connectors child that offers
 * the next lanes. Picking a next lane replaces the connectors with a LaneFromNode for that lane
 * and turns the last leaf into a remove button. Confirming removal destroys everything below and
 * expands afresh. When the nested lane completes, the upstream goes up carrying this lane's last
 * index as the end point. Rebuild follows the stored route to recreate the nested lanes, or shows
 * connectors where the route ends.
 */
using UnityEngine;

namespace RouteCreator
{
    public class LastPoint : Node
    {
        [SerializeField]
        private Sprite lastNodeSprite;

        [SerializeField]
        private Sprite removeNodeSprite;

        private Node lastNode;

        protected internal override void Expand(ExpandStream expandStream)
        {
            base.Expand(expandStream);

            DrawLastNode(lastNodeSprite);
            // The plain last leaf is not registered, so clicking it before a next lane is chosen
            // does nothing.
            DrawConnectors();
        }

        private void DrawLastNode(Sprite sprite)
        {
            int lastPointId = MyLane.points.Length - 1;
            var node = Create<Leaf>();
            node.SetSprite(sprite);
            node.Expand(new ExpandStream(LaneId, lastPointId));
            lastNode = node;
        }

        private void DrawConnectors()
        {
            var connectors = Create<Connectors>();
            connectors.Expand(new ExpandStream(LaneId, MEANINGLESS_ID));

            RegisterUpstreamHandler(connectors, CreateSelectedLane);
        }

        protected internal override void EvaluateRouteUpstream(Upstream upstream)
        {
            ExecuteUpstreamHandler(upstream);
        }

        /// <summary>
        /// upstream.Node is the Connectors child, and the lane and point come from the clicked
        /// start leaf, so the new lane starts at point 0.
        /// </summary>
        private void CreateSelectedLane(Upstream upstream)
        {
            upstream.Node.Collapse();

            DrawLastNodeAsRemoveNode();
            DrawSelectedLane(upstream.LaneId, upstream.PointId);
        }

        private void DrawSelectedLane(int lId, int pId)
        {
            var newLane = Create<LaneFromNode>();
            newLane.Expand(new ExpandStream(lId, pId));

            RegisterUpstreamHandler(newLane, UpwardEvaluation);
        }

        private void DrawLastNodeAsRemoveNode()
        {
            // The new leaf replaces lastNode, and clicks on it carry the new instance as their
            // key, so the handler is registered on that instance.
            lastNode.Collapse();
            DrawLastNode(removeNodeSprite);

            RegisterUpstreamHandler(lastNode, ConfirmRemoveLane);
        }

        private void UpwardEvaluation(Upstream upstream)
        {
            // The nested lane's end point is overwritten with this lane's last index. The parent
            // LaneFromNode's ReturnAllPoints uses it as the end of this lane's segment.
            upstream.PointId = MyLane.points.Length - 1;
            upstream.SetUpstreamNode(this);

            Parent.EvaluateRouteUpstream(upstream);
        }

        private void ConfirmRemoveLane(Upstream upstream)
        {
            var confirmPopup = Create<ConfirmPopup>();
            // The handler is registered before Expand, and the popup carries no lane or point ids.
            RegisterUpstreamHandler(confirmPopup, DestroyExpandedLaneAndReset);

            confirmPopup.Expand(new ExpandStream(MEANINGLESS_ID, MEANINGLESS_ID));

            SetConfirmPopup(confirmPopup);
        }

        private void SetConfirmPopup(ConfirmPopup confirmPopup)
        {
            var ui = confirmPopup.GetComponentInChildren<ConfirmPopupUI>();
            if (ui != null)
            {
                ui.Subtitle = "locution_1699";
            }
        }

        private void DestroyExpandedLaneAndReset(Upstream upstream)
        {
            // Removes every child object, including the nested lane and any popup, though Unity
            // destroys them only at the end of the frame. Expand then calls Init, which replaces
            // the handler map, and draws the normal last leaf and new connectors.
            foreach (Transform child in transform)
            {
                Destroy(child.gameObject);
            }
            Expand(new ExpandStream(LaneId, PointId));
        }

        protected internal override void Rebuild(RebuildStream rebuildStream)
        {
            base.Rebuild(rebuildStream);

            // In a rebuilt route this lane is followed by another lane, so the last leaf starts
            // out as a remove button.
            DrawLastNode(removeNodeSprite);
            RegisterUpstreamHandler(lastNode, ConfirmRemoveLane);

            // Scans on from the current route index. For example, entries with laneIds [3, 3, -1,
            // 7], read from index 0 while in lane 3, give index 3, so lane 7 is rebuilt from that
            // entry's point.
            int nextId = rebuildStream.RebuildIndex;
            nextId = SearchRebuildIndexOfNextLane(nextId);
            // No later lane appears in the route, so the route ends here and connectors are
            // offered to extend it.
            if (nextId == -1)
            {
                DrawConnectors();
                return;
            }

            var nRPoint = route[nextId];
            int laneId = nRPoint.laneId;
            int pointId = nRPoint.pointId;

            var newLane = Create<LaneFromNode>();
            RegisterUpstreamHandler(newLane, UpwardEvaluation);

            // The stream is reused down the recursion, with its index moved to the entry being
            // rebuilt.
            rebuildStream.RebuildIndex = nextId;
            rebuildStream.LaneId = laneId;
            rebuildStream.PointId = pointId;
            newLane.Rebuild(rebuildStream);
        }

        /// <summary>
        /// Skips entries whose laneId is MEANINGLESS_ID or this lane's id, and returns the index of
        /// the first other entry, or -1 if there is none.
        /// </summary>
        private int SearchRebuildIndexOfNextLane(int currentRebuildIndex)
        {
            for (; currentRebuildIndex < route.Count; ++currentRebuildIndex)
            {
                var rPoint = route[currentRebuildIndex];
                if (rPoint.laneId == MEANINGLESS_ID || rPoint.laneId == LaneId)
                {
                    continue;
                }

                return currentRebuildIndex;
            }

            return -1;
        }
    }
}
