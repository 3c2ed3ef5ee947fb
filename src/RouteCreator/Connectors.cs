/*
 * Offers the lanes reachable through the current lane's connectors, each shown as a lane with only
 * its start leaf. Any target lane already on the path from the root is skipped. Clicks from these
 * lanes are stamped with this node before they go to the parent.
 */
using System.Collections.Generic;
using UnityEngine;

namespace RouteCreator
{
    public class Connectors : Node
    {
        private List<Node> connectors;

        protected internal override void Expand(ExpandStream expandStream)
        {
            base.Expand(expandStream);
            DrawConnectors();
        }

        private void DrawConnectors()
        {
            connectors = new List<Node>();

            foreach (var connector in MyLane.connectors)
            {
                if (CheckLoopSafety(connector.nextLane))
                {
                    var newLane = Create<LaneWithOnlyStartNode>();
                    newLane.Expand(new ExpandStream(connector.nextLane, MEANINGLESS_ID));
                    connectors.Add(newLane);
                }
            }
        }

        protected internal override void EvaluateRouteUpstream(Upstream upstream)
        {
            upstream.SetUpstreamNode(this);
            Parent.EvaluateRouteUpstream(upstream);
        }

        /// <summary>
        /// Walks up from the parent to the root. The parent carries the current lane's id, so a
        /// connector back into this lane or into any earlier lane on the path is refused. For
        /// example, the path of lanes 2 then 5 rejects connectors to 2 and to 5.
        /// </summary>
        private bool CheckLoopSafety(int laneId)
        {
            Node node = Parent;
            while (node != null)
            {
                if (node.LaneId == laneId)
                {
                    return false;
                }
                node = node.Parent;
            }
            return true;
        }
    }
}
