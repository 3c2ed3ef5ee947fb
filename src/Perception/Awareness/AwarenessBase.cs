/*
 * Caches the ConsciousnessController found on this object or a parent, for subclasses to send
 * stimuli to, and exposes the transform's pose.
 */
using UnityEngine;

namespace Perception.Awareness
{

    public class AwarenessBase : MonoBehaviour, IAwareness
    {
        protected ConsciousnessController consciousness;
        public Vector3 Position => transform.position;
        public Vector3 Forward => transform.forward;
        public Vector3 Up => transform.up;
        
        private void Awake()
        {
            consciousness = GetComponentInParent<ConsciousnessController>();
        }
    }
}
