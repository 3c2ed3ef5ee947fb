/*
 * Clickable marker for one lane point. It places its separate UI object off the ground at the
 * point and reports clicks upward as an upstream keyed to itself. The UI object follows this
 * node's enable, disable and destroy.
 */
using TrainingManager;
using RouteCreator.UI;
using UnityEngine;

namespace RouteCreator
{
    public class Leaf : Node
    {
        [SerializeField]
        private float offset = 0.1f;

        [SerializeField]
        private float securityMargin = 1.1f;

        [SerializeField]
        private LeafUI ui;

        public void SetSprite(Sprite newSprite)
        {
            ui.SetSprite(newSprite);
        }

        protected override void Init()
        {
            base.Init();
            // SetName ran before Init, so the UI copies the node's full name.
            ui.name = name;
            ui.Canvas = dependencySolver.GetCanvas();
        }

        protected internal override void Expand(ExpandStream expandStream)
        {
            base.Expand(expandStream);

            var point = GetPosition();
            var rotation = GetRotation();
            var up = CalculateUp(point);

            // CalculateUp returns the negated ground normal, so this draws one unit above the
            // point along the normal. With no hit, the marker sits one unit straight up.
            Draw(point - up, rotation);
        }

        protected virtual Vector3 GetPosition()
        {
            return MyPoint.point;
        }

        protected virtual Quaternion GetRotation()
        {
            var point = GetPosition();
            // Faces into the ground, the direction that CalculateUp returns.
            return Quaternion.LookRotation(CalculateUp(point));
        }

        protected Vector3 CalculateUp(Vector3 point)
        {
            var up = Vector3.up;

            // The ray starts offset above the point and reaches offset*securityMargin, for example
            // 0.1 and 0.11. Only ground within 0.01 below the point counts.
            if (Physics.Raycast(point + offset * Vector3.up, Vector3.down, out RaycastHit hitInfo, offset * securityMargin))
            {
                up = hitInfo.normal;
            }

            return -up;
        }

        public void OnClick()
        {
            EvaluateRouteUpstream(new Upstream(this, LaneId, PointId));
        }

        protected internal override void EvaluateRouteUpstream(Upstream upstream)
        {
            Parent.EvaluateRouteUpstream(upstream);
        }

        protected void Draw(Vector3 point, Quaternion rotation)
        {
            ui.SetPositionAndRotation(point, rotation);
        }

        private void OnEnable()
        {
            if (ui != null)
            {
                ui.gameObject.SetActive(true);
            }
        }

        private void OnDisable()
        {
            if (ui != null)
            {
                ui.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// The UI object is destroyed along with the node, so Collapse also removes the visible
        /// marker.
        /// </summary>
        private void OnDestroy()
        {
            if (ui != null)
            {
                Destroy(ui.gameObject);
            }
        }
    }
}
