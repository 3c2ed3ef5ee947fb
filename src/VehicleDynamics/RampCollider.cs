using System.Collections.Generic;
using UnityEngine;

namespace VehicleDynamics
{
    /// <summary>
    /// The trigger collider of a vehicle's ramp: it tells whether the ramp is touching something (other than the
    /// vehicle itself), so that the ramp stops instead of going through it.
    /// </summary>
    public class RampCollider : MonoBehaviour
    {
        [SerializeField] private Transform rampTransform;

        private readonly HashSet<Collider> touching = new HashSet<Collider>();

        public Transform RampTransform => rampTransform;

        public bool IsColliding => touching.Count > 0;

        public void Reset()
        {
            touching.Clear();
        }

        private void OnTriggerEnter(Collider other)
        {
            if (!other.transform.IsChildOf(transform.root))
            {
                touching.Add(other);
            }
        }

        private void OnTriggerExit(Collider other)
        {
            touching.Remove(other);
        }
    }
}
