/*
 * Displays one lane as clickable leaves on a fraction of its points, and stamps clicks from them
 * with itself before passing them up.
 */
using UnityEngine;

namespace RouteCreator
{
    public class Lane : Node
    {
        [SerializeField, Range(0, 1)]
        private float pointPercentage = 1f;

        /// <summary>
        /// Leaves always go on the first and last points, and extra leaves are spaced evenly. For
        /// example, 10 points at 0.5 give incrementStep 5 and step 2, so leaves sit at 0, 9, 2, 4,
        /// 6 and 8. A percentage small enough to make incrementStep 0 leaves only the two ends.
        /// </summary>
        protected internal override void Expand(ExpandStream expandStream)
        {
            base.Expand(expandStream);

            Create<Leaf>().Expand(new ExpandStream(LaneId, 0));

            int pointCount = MyLane.points.Length;
            Create<Leaf>().Expand(new ExpandStream(LaneId, pointCount - 1));

            int incrementStep = (int)(pointCount * pointPercentage);
            if (incrementStep == 0) return;

            int step = pointCount / incrementStep;
            for (int i = step; i < MyLane.points.Length; i += step)
            {
                Create<Leaf>().Expand(new ExpandStream(LaneId, i));
            }
        }

        protected internal override void EvaluateRouteUpstream(Upstream upstream)
        {
            upstream.SetUpstreamNode(this);
            Parent.EvaluateRouteUpstream(upstream);
        }
    }
}
