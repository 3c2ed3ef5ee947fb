/*
 * Reports bus stops inside a trigger box ahead of this object. It sets up the same box as the
 * radar awareness and filters by layerMask, but accepts only colliders whose object has a MultiTag
 * component listing Tags.BusStop. Entry adds a BusStopStimulus, and exit removes the BusStop-type
 * stimulus for that transform.
 */
using UnityEngine;
using Perception.Stimulus;

namespace Perception.Awareness
{
    public partial class BusStopAwareness : AwarenessBase
    {
        private Rigidbody rb;
        private BoxCollider boxCollider;

        /// <summary>
        /// Default size; a value serialized on the component overrides it.
        /// </summary>
        public BusStopAwareness()
        {
            size = new Vector3(12, 5, 100);
        }
        
        public Vector3 size;
        public LayerMask layerMask;
        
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
            boxCollider.center = new Vector3(0,size.y / 2, size.z / 2);
            boxCollider.isTrigger = true;
            // Unity sends trigger messages only when at least one side has a Rigidbody. Adding a
            // kinematic one without gravity lets static colliders be detected while physics never
            // moves this object.
            rb.isKinematic = true;
            rb.useGravity = false;
        }
        
        public  void OnTriggerEnter(Collider other)
        {
            var otherLayer = other.gameObject.layer;
            bool layermask = layerMask.IsLayerInLayerMask(otherLayer);
            MultiTag multiTag = other.gameObject.GetComponent<MultiTag>();
            // A collider with no MultiTag component fails the filter rather than throwing.
            bool multitag = ObjectUtil.IsNotNull(multiTag) &&
                            multiTag.Tags.Contains(Tags.BusStop);
            if (layermask && multitag)
            {
                consciousness.AddStimulus(new BusStopStimulus(other.transform,
                    this));
            }
        }
        
        public void OnTriggerExit(Collider other)
        {
            var otherLayer = other.gameObject.layer;
            bool layermask = layerMask.IsLayerInLayerMask(otherLayer);
            MultiTag multiTag = other.gameObject.GetComponent<MultiTag>();
            bool multitag = ObjectUtil.IsNotNull(multiTag) &&
                            multiTag.Tags.Contains(Tags.BusStop);
            if (layermask && multitag)
            {
                consciousness.RemoveStimulusBySource(StimulusBase.Type.BusStop,
                    other.transform);
            }
        }

    }
}
