/*
 * Follows a transform as seen by the perceiver in awareBy. Update runs three steps in order: unit
 * direction and distance, then the two angles, which need that direction, then a raycast on the
 * target's layer that sets isVisible and minDistance. The constructor that takes a type lets
 * subclasses such as RadarStimulus keep the same fields under another Type. The stimulus is
 * forgotten once the transform is destroyed or the last distance exceeds 500 units.
 */
using TellaDor.Services;
using Perception.Awareness;
using UnityEngine;

namespace Perception.Stimulus
{
    public partial class SightStimulus : StimulusBase
    {
        public float distance;
        public float minDistance;
        public float angle;
        public float positionAngle;
        public Vector3 direction;
        public bool isVisible;
        protected Transform t;

        private const float MAX_DISTANCE = 500f;

        private string cachedName;
        public string Name
        {
            get
            {
                return cachedName;
            }
        }

        public MultiTag multiTag;

        public override object Source
        {
            get
            {
                return t;
            }
        }

        public Vector3 Position
        {
            get
            {
                return t.position;
            }
        }

        public SightStimulus(Transform t, IAwareness awareness) : base(StimulusBase.Type.Sight, awareness)
        {
            this.t = t;
            cachedName = t.name;
            multiTag = t.gameObject.GetComponentInParent<MultiTag>();
        }

        public SightStimulus(Transform t, IAwareness awareness, StimulusBase.Type type) : base(type, awareness)
        {
            this.t = t;
            cachedName = t.name;
            multiTag = t.gameObject.GetComponentInParent<MultiTag>();
        }

        public override bool IsSameSource(object other)
        {
            return base.IsSameSource(other);
        }

        public override void Update()
        {
            CalculateDirectionAndDistance();
            CalculateAngle();
            CalculateIsVisibleAndMinDistance();
        }

        public override float YAngleDiff()
        {
            // Projects the perceiver's forward onto the plane normal to the target's up, so
            // vertical tilt is ignored; facing the same way gives 0, facing opposite ways gives
            // 180.
            Vector3 diff = Vector3.ProjectOnPlane(awareBy.Forward, t.up);
            return Vector3.Angle(t.forward, diff);
        }

        /// <summary>
        /// Protected so subclasses can reuse it; RadarStimulus hides it with its own offset-aware
        /// version.
        /// </summary>
        protected void CalculateDirectionAndDistance()
        {
            Vector3 pos1 = t.position;
            Vector3 pos2 = awareBy.Position;
            direction = pos1 - pos2;

            distance = Vector3.Distance(awareBy.Position, t.position);
            direction /= distance;
        }

        /// <summary>
        /// angle compares facing only, unsigned from 0 to 180; positionAngle is the signed bearing
        /// of the target around the perceiver's up axis, built from the direction computed just
        /// before.
        /// </summary>
        private void CalculateAngle()
        {
            angle = Vector3.Angle(awareBy.Forward, t.forward);
            positionAngle = MathUtils.SignedAngleBetween(awareBy.Forward, direction, awareBy.Up);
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

        public override bool ShouldBeForgotten()
        {
            if (ObjectUtil.IsNull(t))
            {
                return true;
            }

            return distance > MAX_DISTANCE;
        }
    }
}
