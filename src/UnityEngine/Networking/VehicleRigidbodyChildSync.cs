/*
 * Reuses the inherited rigidbody synchronization but aims it at a Rigidbody assigned in the
 * inspector, and leaves all serialization to the base class.
 */
using UnityEngine.Networking;
using UnityEngine;

namespace UnityEngine.Networking
{
    public class VehicleRigidbodyChildSync : VehicleRigidbodySync {

        [SerializeField]
        private Rigidbody child;

        /// <summary>
        /// Does not call base Awake, so all setup happens here; the previous position and rotation
        /// come from this object's transform rather than from the child's.
        /// </summary>
        protected override void Awake()
        {
            m_RigidBody3D = child;
            m_PrevPosition = transform.position;
            m_PrevRotation = transform.rotation;
            m_PrevVelocity = Vector3.zero;

            if (localPlayerAuthority)
            {
                m_LocalTransformWriter = new NetworkWriter();
            }
        }

        void UNetVersion()
        {
        }


        public override bool OnSerialize(NetworkWriter writer, bool forceAll)
        {
            bool wroteSyncVar = base.OnSerialize(writer, forceAll);
            return wroteSyncVar;
        }

        public override void OnDeserialize(NetworkReader reader, bool initialState)
        {
            base.OnDeserialize(reader, initialState);
        }
    }
}
