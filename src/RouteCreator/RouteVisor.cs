/*
 * Node that shows a route as a start marker, an end marker and a line through every point. Expand
 * creates both markers as PointLeaf children and fills the LineRenderer. An upstream from the end
 * marker opens an EditRoutePopup, whose own upstreams are passed to the parent with this node set
 * as their source.
 */
namespace RouteCreator
{
    using System.Linq;
    using UnityEngine;

    /// <summary>
    /// Component responsible for displaying the route using two nodes and a line
    /// </summary>
    public class RouteVisor : Node
    {
        [SerializeField]
        private Sprite firstNodeSprite;
        [SerializeField]
        private Sprite lastNodeSprite;
        [SerializeField]
        private LineRenderer render;

        protected internal override void Expand(ExpandStream expandStream)
        {
            base.Expand(expandStream);

            DrawFirstPoint();
            DrawLastPoint();
            DrawRender();
        }

        private void DrawFirstPoint()
        {
            // Assumes the route has at least one point; with a single point both markers sit on
            // it.
            RoutePoint firstPoint = route[0];

            PointLeaf point = Create<PointLeaf>();
            point.SetPointInfo(firstPoint);
            point.SetSprite(firstNodeSprite);
            // Ids 0 and 1 tell the first and last markers apart; they are not route indices.
            point.Expand(new ExpandStream(MEANINGLESS_ID, 0));
        }

        private void DrawLastPoint()
        {
            RoutePoint lastPoint = route[route.Count - 1];

            PointLeaf point = Create<PointLeaf>();
            point.SetPointInfo(lastPoint);
            point.SetSprite(lastNodeSprite);
            point.Expand(new ExpandStream(MEANINGLESS_ID, 1));
            RegisterUpstreamHandler(point, OpenEdit);
        }

        protected internal override void EvaluateRouteUpstream(Upstream upstream)
        {
            ExecuteUpstreamHandler(upstream);
        }

        private void OpenEdit(Upstream upstream)
        {
            EditRoutePopup editRoutePopup = Create<EditRoutePopup>();
            editRoutePopup.Expand(new ExpandStream(MEANINGLESS_ID, MEANINGLESS_ID));
            RegisterUpstreamHandler(editRoutePopup, UpwardEvaluation);
        }

        private void UpwardEvaluation(Upstream upstream)
        {
            // Set before forwarding so the parent sees this node as the source rather than the
            // node that raised it.
            upstream.SetUpstreamNode(this);
            Parent.EvaluateRouteUpstream(upstream);
        }

        private void DrawRender()
        {
            render.positionCount = route.Count;
            render.SetPositions(route.Select(p => p.position).ToArray());
        }
    }
}
