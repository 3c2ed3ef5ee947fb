/*
 * Node behind a yes/no dialog. Confirm sends an upstream keyed to this popup to its parent, while
 * Cancel destroys the popup without telling anyone.
 */
using UnityEngine;

namespace RouteCreator
{
    public class ConfirmPopup : Node
    {
        public void Confirm()
        {
            EvaluateRouteUpstream(new Upstream(this, LaneId, PointId));
        }

        public void Cancel()
        {
            Collapse();
        }

        protected internal override void EvaluateRouteUpstream(Upstream upstream)
        {
            Parent.EvaluateRouteUpstream(upstream);
        }
    }
}
