/*
 * Node that hands its route editor to its UI and passes every upstream to its parent unchanged.
 */
using TrainingManager;
using UnityEngine;

namespace RouteCreator
{
    public class EditRoutePopup : Node
    {
        public IRouteEditor Editor { get { return routeEditor; } }

        protected internal override void EvaluateRouteUpstream(Upstream upstream)
        {
            Parent.EvaluateRouteUpstream(upstream);
        }
    }
}
