// Stand-in for UnityEngine.Networking.NetworkTransform (UNet HLAPI): a holder of its sync mode and send
// interval; it does not send the transform (the project syncs transforms with its own behaviours).
namespace UnityEngine.Networking
{
    public class NetworkTransform : NetworkBehaviour
    {
        public enum TransformSyncMode
        {
            SyncNone = 0,
            SyncTransform = 1,
            SyncRigidbody2D = 2,
            SyncRigidbody3D = 3,
            SyncCharacterController = 4
        }

        [SerializeField]
        private TransformSyncMode m_TransformSyncMode = TransformSyncMode.SyncNone;

        [SerializeField]
        private float m_SendInterval = 0.1f;

        public TransformSyncMode transformSyncMode
        {
            get { return m_TransformSyncMode; }
            set { m_TransformSyncMode = value; }
        }

        public float sendInterval
        {
            get { return m_SendInterval; }
            set { m_SendInterval = value; }
        }

        public override float GetNetworkSendInterval()
        {
            return m_SendInterval;
        }
    }
}
