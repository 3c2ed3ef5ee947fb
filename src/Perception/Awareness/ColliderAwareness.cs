/*
 * Reports objects whose layer is in layerMask as sight stimuli while they are inside a sphere
 * trigger of the given radius around this object. OnEnable adds the collider and a kinematic
 * Rigidbody when they are missing.
 */
using Networking;
using Perception.Stimulus;
using UnityEngine;

namespace Perception.Awareness
{

    public class ColliderAwareness : AwarenessBase
    {
        private Rigidbody rb;
        private SphereCollider sphereCollider;
        public ColliderAwareness()
        {

        }
        public float radius = 5;
        public LayerMask layerMask;
        
        private void OnEnable()
        {
            sphereCollider = GetComponent<SphereCollider>();
            rb = GetComponent<Rigidbody>();
            
            if (ObjectUtil.IsNull(sphereCollider))
            {
                sphereCollider = gameObject.AddComponent<SphereCollider>();
            }
            if (ObjectUtil.IsNull(rb))
            {
                rb = gameObject.AddComponent<Rigidbody>();
            }
            
            // radius is applied only here, so a change made while enabled takes effect on the next
            // OnEnable.
            sphereCollider.radius = radius;
            sphereCollider.isTrigger = true;
            rb.isKinematic = true;
            rb.useGravity = false;
        }
        
        public  void OnTriggerEnter(Collider other)
        {
            var otherLayer = other.gameObject.layer;
            if (layerMask.IsLayerInLayerMask(otherLayer))
            {
                consciousness.AddStimulus(new SightStimulus(other.transform,
                    this));
            }
        }
        
        public void OnTriggerExit(Collider other)
        {
            // Exit has no layer test: removal of the Sight stimulus is requested for every
            // collider that leaves.
            consciousness.RemoveStimulusBySource(StimulusBase.Type.Sight,
                other.transform);
        }

    }
}
