/*
 * Measures a sensed vehicle from its rear instead of its pivot. The constructor reads the
 * vehicle's offset to back from the component on the target's grandparent. Update then recomputes
 * direction and distance to the point shifted back by that offset before raycasting. Unlike the
 * sight stimulus it computes no angles; forgetting and the 500-unit limit come from SightStimulus.
 */
using TellaDor.Services;
using Perception.Awareness;
using UnityEngine;

namespace Perception.Stimulus
{
    public class RadarStimulus : SightStimulus
    {
        private float _offsetVehicleToBack;

        public RadarStimulus(Transform t, IAwareness awareness) : base(t, awareness, Type.Radar)
        {
            CalculateOffset();
        }

        private void CalculateOffset()
        {
            // Without a grandparent, or when the grandparent lacks that component, the offset
            // stays 0 and distances are taken to t.position.
            if (t.parent == null || t.parent.parent == null) return;
            
            var jaltalorTrafficSimpleCar = t.parent.parent.GetComponent<JALTALORTrafficSimpleCar>();
            if (jaltalorTrafficSimpleCar)
            {
                _offsetVehicleToBack = jaltalorTrafficSimpleCar.OffsetVehicleToBack;
            }
        }

        public override void Update()
        {
            CalculateDirectionAndDistance();
            CalculateIsVisibleAndMinDistance();
        }

        /// <summary>
        /// Hides rather than overrides the base method, so SightStimulus code calling
        /// CalculateDirectionAndDistance still runs the base version; this class's Update calls
        /// this one.
        /// </summary>
        protected new void CalculateDirectionAndDistance()
        {
            Vector3 position1 = t.position;
            Vector3 position2 = awareBy.Position;

            if (_offsetVehicleToBack != 0)
            {
                Vector3 localPosition = t.localPosition;
                localPosition.z -= _offsetVehicleToBack;
                // Example: a local z of 2 and an offset of 3 give z = -1 in the parent's space,
                // which TransformPoint turns back into world space.
                position1 = t.parent.TransformPoint(localPosition);
            }
            
            direction = position1 - position2;

            distance = Vector3.Distance(awareBy.Position, position1);
            direction /= distance;
        }

        private void CalculateIsVisibleAndMinDistance()
        {
            isVisible = true;
            RaycastHit hit;
            float realDistance = distance * 1.1f;

            int layer = t.gameObject.layer;
            LayerMask mask = 1 << layer;
            if (Physics.Raycast(awareBy.Position, direction, out hit, realDistance, mask, QueryTriggerInteraction.Ignore))
            {
                isVisible = hit.collider.transform == t;
                minDistance = isVisible ? hit.distance : distance;
            }
        }
    }
}
