/*
 * Shows every lane for the first pick, one Lane child per entry of the lane array. Each click from
 * below is stamped with this node before it goes up, so the parent can match it to its registered
 * handler.
 */
using UnityEngine;

namespace RouteCreator
{
    public class AllLanes : Node
    {
        protected internal override void Expand(ExpandStream expandStream)
        {
            base.Expand(expandStream);

            for (int i = 0; i < lanes.Length; i++)
            {
                Create<Lane>().Expand(new ExpandStream(i, MEANINGLESS_ID));
            }
        }

        protected internal override void EvaluateRouteUpstream(Upstream upstream)
        {
            upstream.SetUpstreamNode(this);
            Parent.EvaluateRouteUpstream(upstream);
        }
    }
}
