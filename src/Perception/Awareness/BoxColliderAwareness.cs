/*
 * Reports colliders that enter a trigger box ahead of this object as radar stimuli, but only if
 * their layer is in layerMask and they carry one of multiTags. OnEnable adds any missing
 * BoxCollider and Rigidbody and shapes the box. On exit, the consciousness is asked to remove the
 * stimulus of type _stimulusType for that transform.
 */
using System;
using Networking;
using Perception.Stimulus;
using UnityEngine;

namespace Perception.Awareness
{

    public partial class BoxColliderAwareness : AwarenessBase
    {
        public StimulusBase.Type _stimulusType;
        private Rigidbody rb;
        private BoxCollider boxCollider;

        /// <summary>
        /// Gives size its default; a value serialized on the component replaces it.
        /// </summary>
        public BoxColliderAwareness()
        {
            size = new Vector3(12, 5, 100);
        }
        
        public Vector3 size;
        public LayerMask layerMask;
        public Tags[] multiTags;
        
        private void OnEnable()
        {
            boxCollider = GetComponent<BoxCollider>();
            rb = GetComponent<Rigidbody>();
            
            if (ObjectUtil.IsNull(boxCollider))
            {
                boxCollider = gameObject.AddComponent<BoxCollider>();
            }
            if (ObjectUtil.IsNull(rb))
            {
                rb = gameObject.AddComponent<Rigidbody>();
            }
            
            boxCollider.size = size;
            // Offsetting the center by half the size puts the box's back face and floor at the
            // origin: the default 12x5x100 gives center (0, 2.5, 50), spanning local z 0..100.
            boxCollider.center = new Vector3(0,size.y / 2, size.z / 2);
            boxCollider.isTrigger = true;
            rb.isKinematic = true;
            rb.useGravity = false;
        }
        
        public  void OnTriggerEnter(Collider other)
        {
            var otherLayer = other.gameObject.layer;
            if (layerMask.IsLayerInLayerMask(otherLayer) && HasMultitag(other))
            {
                consciousness.AddStimulus(new RadarStimulus(other.transform,
                    this));
            }
        }
        
        public void OnTriggerExit(Collider other)
        {
            var otherLayer = other.gameObject.layer;
            if (layerMask.IsLayerInLayerMask(otherLayer) && HasMultitag(other))
            {
                consciousness.RemoveStimulusBySource(_stimulusType, other.transform);
            }
        }
        
        /// <summary>
        /// Returns true at the first matching tag; an empty multiTags makes every collider fail the
        /// filter.
        /// </summary>
        private bool HasMultitag(Collider other){
            foreach (Tags t in multiTags)
            {
                if (other.gameObject.HasTag(t))
                {
                    return true;
                }
                
            }
            return false;
        }

       
                
    }
}
