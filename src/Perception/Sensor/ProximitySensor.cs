/*
 * Answers on-demand questions about tagged entities nearby from a sequence of sight stimuli handed
 * over in Init; Update does nothing. Each public query checks every stimulus against every
 * requested tag. It returns true at the first stimulus that has the tag and passes a spatial test:
 * either an angle-and-side check or a lateral distance in a given transform's frame.
 */
using System.Collections.Generic;
using Perception.Stimulus;
using UnityEngine;


namespace Perception.Sensor
{

    [System.Serializable]
    public class ProximitySensor : SensorBase
    {
        private IEnumerable<SightStimulus> EntitiesDetected { get; set; }
        /// <summary>
        /// The sequence is stored by reference and enumerated again on each query; queries before
        /// Init see null and throw.
        /// </summary>
        public void Init(IEnumerable<SightStimulus> entitiesDetected)
        {
            EntitiesDetected = entitiesDetected;
        }
    
        public override void Update()
        {
        }
    
        public bool HasEntitiesOfTypesAround(List<Tags> entityTag, Vector2 angle, float distanceFromRight, float distanceFromLeft, float offset)
        {
            foreach (SightStimulus stimuli in EntitiesDetected)
            {
                foreach (Tags t in entityTag)
                {
                    if (ObjectUtil.IsNotNull(stimuli.multiTag) && stimuli.multiTag.Tags.Contains(t) &&
                        IsInSharedSpace(stimuli, angle, distanceFromRight, distanceFromLeft, offset))
                    {
                        return true;
                    }
                }
            }

            return false;
        }
    
        public bool HasEntitiesOfTypesInLowerDistance(List<Tags> entityTag, float distance, float offset, Transform t, float entityOffset)
        {
            foreach (SightStimulus stimuli in EntitiesDetected)
            {
                foreach (Tags tag in entityTag)
                {
                    if (ObjectUtil.IsNotNull(stimuli.multiTag) && stimuli.multiTag.Tags.Contains(tag) &&
                        IsInSharedSpaceForDistance(stimuli, distance, offset, t, entityOffset))
                    {
                        return true;
                    }
                }
            }
    
            return false;
        }
        
        /// <summary>
        /// Adds a layer-name test on the source object. It is checked last, so the name lookup runs
        /// only for tagged entities within distance; Source must be a Transform for the cast.
        /// </summary>
        public bool HasEntitiesOfTypesInLowerDistanceInLayer(List<Tags> entityTag, float distance, float offset, Transform t, float entityOffset, string layer)
        {
            foreach (SightStimulus stimuli in EntitiesDetected)
            {
                foreach (Tags tag in entityTag)
                {
                    if (ObjectUtil.IsNotNull(stimuli.multiTag) && stimuli.multiTag.Tags.Contains(tag) &&
                        IsInSharedSpaceForDistance(stimuli, distance, offset, t, entityOffset) && LayerMask.LayerToName(((Transform)stimuli.Source).gameObject.layer).Equals(layer))
                    {
                        return true;
                    }
                }
            }
    
            return false;
        }
    
        private bool IsInSharedSpaceForDistance(SightStimulus entityDetected, float distance, float offset, Transform t, float entityOffset)
        {
            // Only the sideways axis of t is measured: a local x of -3.5 with entityOffset 1 and
            // offset 0.5 gives 3.5 - 1 - 0.5 = 2, which passes for distance 2.
            if (Mathf.Abs(t.InverseTransformPoint(entityDetected.Position).x) - entityOffset - offset <= distance)
            {
                return true;
            }

            return false;
        }
    
        private bool IsInSharedSpace(SightStimulus entity, Vector2 angle, float distanceFromRight, float distanceFromLeft, float offset)
        {
            // A non-negative positionAngle is tested against distanceFromRight, a negative one
            // against distanceFromLeft. For example, angle -40, minDistance 3, offset 1 and
            // distanceFromLeft 2 pass this step, leaving 40 to be checked against angle.x to
            // angle.y.
            if (entity.positionAngle >= 0)
            {
                if (entity.minDistance - offset > distanceFromRight)
                {
                    return false;
                }
            }
            else
            {
                if (entity.minDistance - offset > distanceFromLeft)
                {
                    return false; 
                }
            }

            return MathUtils.IsInRange(Mathf.Abs(entity.positionAngle), angle.x, angle.y);
        }

        public override void FinalizeInScene()
        {
            
        }
    }
}
