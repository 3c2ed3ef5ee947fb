/*
 * Flags whether any sight stimulus sits in a blind-spot wedge on either side, meaning it is close
 * enough and its absolute bearing falls inside blindSpotAngle. Init hands over the stimulus
 * collection, and every Update re-scans it to rebuild the left, right and combined flags.
 */
using System.Collections.Generic;
using Perception.Stimulus;
using UnityEngine;

namespace Perception.Sensor
{
    [System.Serializable]
    public class BlindSpotSensor : SensorBase
    {
        [Range(0.1f, 10f)]
        public float maxDistance;

        /// <summary>
        /// x and y are the lower and upper bounds for the absolute bearing, so one range covers
        /// both sides.
        /// </summary>
        public Vector2 blindSpotAngle;

        [HideInInspector] public bool detectedOnTheLeft;
        [HideInInspector] public bool detectedOnTheRight;
        [HideInInspector] public bool detectedEntity;

        private IEnumerable<SightStimulus> EntitiesDetected { get; set; }

        public void Init(IEnumerable<SightStimulus> entitiesDetected)
        {
            EntitiesDetected = entitiesDetected;
        }

        public override void Update()
        {
            if (!enabled) return;

            // Cleared first so a flag only stays set while a stimulus is still inside the wedge on
            // this pass.
            detectedOnTheLeft = false;
            detectedOnTheRight = false;
            foreach (var entity in EntitiesDetected)
            {
                if (IsInBlindSpot(entity))
                {
                    // The sign of the bearing picks the side, and a bearing of exactly 0 counts as
                    // right.
                    if (entity.positionAngle >= 0)
                    {
                        detectedOnTheRight = true;
                    }
                    else
                    {
                        detectedOnTheLeft = true;
                    }
                }
            }
            detectedEntity = detectedOnTheLeft || detectedOnTheRight;
        }

        private bool IsInBlindSpot(SightStimulus entity)
        {
            // minDistance is compared, so a stimulus with any part within maxDistance qualifies.
            if (entity.minDistance > maxDistance) return false;
            return MathUtils.IsInRange(Mathf.Abs(entity.positionAngle), blindSpotAngle.x, blindSpotAngle.y);
        }

        public override void FinalizeInScene()
        {
        }
    }
}
