/*
 * Stands for a connector target, shown as a single aligned leaf on its point 0. Clicks are stamped
 * with this node, so Connectors passes on this lane and point 0.
 */
using UnityEngine;

namespace RouteCreator
{
    public class LaneWithOnlyStartNode : Node
    {
        protected internal override void Expand(ExpandStream expandStream)
        {
            base.Expand(expandStream);

            Create<AlignLeaf>().Expand(new ExpandStream(LaneId, 0));
        }

        protected internal override void EvaluateRouteUpstream(Upstream upstream)
        {
            upstream.SetUpstreamNode(this);
            Parent.EvaluateRouteUpstream(upstream);
        }
    }
}
