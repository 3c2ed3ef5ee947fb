/*
 * Keeps a vehicle's rigidbody in step across the network with one dirty bit and one Command. When
 * the server tracks the object itself, FixedUpdate sets the bit on movement, OnSerialize writes
 * the four state values and clients apply them in OnDeserialize. A client with authority sends the
 * same values by Command. The server applies them and sets the bit so other clients receive them.
 * WriteState, ReadState and the fallback in OnSerialize must keep one value order.
 */
namespace UnityEngine.Networking
{
    /// <summary>
    /// Synchronizes a vehicle's rigidbody (position, rotation, velocity, angular velocity) from the object's authority to
    /// the other peers, as NetworkTransform does in its SyncRigidbody3D mode: a client with authority sends its state to
    /// the server with a Command every send interval; the server sends the state to the clients when it moved.
    /// </summary>
    public class VehicleRigidbodySync : NetworkBehaviour
    {
        /// <summary>
        /// The only dirty bit in use: OnSerialize writes it as the change mask, and OnDeserialize
        /// takes a mask of 0 as no change.
        /// </summary>
        private const uint StateDirtyBit = 1u;
        /// <summary>
        /// Written right after the Command header and registered in the static constructor, so both
        /// places must use this same hash.
        /// </summary>
        private const int kCmdSendState = 1437902761;
        private const int DefaultUnreliableChannel = 1;

        [SerializeField]
        private float m_SendInterval = 0.1f;

        /// <summary>
        /// Used for both the position distance and the velocity difference; with 0.001, a 0.0005
        /// shift alone is not sent.
        /// </summary>
        [SerializeField]
        private float m_MovementThreshold = 0.001f;

        protected Rigidbody m_RigidBody3D;
        protected Vector3 m_PrevPosition;
        protected Quaternion m_PrevRotation;
        protected Vector3 m_PrevVelocity;
        /// <summary>
        /// Created in Awake only under local player authority; FixedUpdate checks it, so other
        /// objects never send.
        /// </summary>
        protected NetworkWriter m_LocalTransformWriter;

        private float m_LastClientSendTime;

        static VehicleRigidbodySync()
        {
            RegisterCommandDelegate(typeof(VehicleRigidbodySync), kCmdSendState, InvokeCmdSendState);
            NetworkCRC.RegisterBehaviour("VehicleRigidbodySync", 0);
        }

        protected virtual void Awake()
        {
            m_RigidBody3D = GetComponent<Rigidbody>();
            m_PrevPosition = transform.position;
            m_PrevRotation = transform.rotation;
            m_PrevVelocity = Vector3.zero;

            if (localPlayerAuthority)
            {
                m_LocalTransformWriter = new NetworkWriter();
            }
        }

        public override float GetNetworkSendInterval()
        {
            return m_SendInterval;
        }

        private void FixedUpdate()
        {
            if (m_RigidBody3D == null)
            {
                return;
            }

            // The server tracks movement unless a client with authority drives the object; then
            // the server learns the state only through InvokeCmdSendState, and the next check
            // keeps it from sending.
            if (isServer && !(localPlayerAuthority && !hasAuthority))
            {
                if (HasMoved())
                {
                    RememberState();
                    SetDirtyBit(StateDirtyBit);
                }
                return;
            }

            // m_LastClientSendTime starts at 0, so the first send waits until Time.time passes the
            // interval; later sends are more than one interval apart.
            if (hasAuthority && !isServer && m_LocalTransformWriter != null && Time.time - m_LastClientSendTime > m_SendInterval)
            {
                m_LastClientSendTime = Time.time;
                SendStateToServer();
            }
        }

        private bool HasMoved()
        {
            // Angular velocity is not compared, so a change in it alone marks nothing dirty;
            // rotation counts whenever Unity's quaternion equality reports a difference.
            return (m_RigidBody3D.position - m_PrevPosition).magnitude > m_MovementThreshold
                || m_RigidBody3D.rotation != m_PrevRotation
                || (m_RigidBody3D.velocity - m_PrevVelocity).magnitude > m_MovementThreshold;
        }

        private void RememberState()
        {
            m_PrevPosition = m_RigidBody3D.position;
            m_PrevRotation = m_RigidBody3D.rotation;
            m_PrevVelocity = m_RigidBody3D.velocity;
        }

        private void SendStateToServer()
        {
            // Message layout: Command header, command hash, this object's netId, then the four
            // state values for InvokeCmdSendState.
            m_LocalTransformWriter.StartMessage(MsgType.Command);
            m_LocalTransformWriter.WritePackedUInt32((uint)kCmdSendState);
            m_LocalTransformWriter.Write(netId);
            WriteState(m_LocalTransformWriter);
            SendCommandInternal(m_LocalTransformWriter, DefaultUnreliableChannel, "CmdSendState");
        }

        protected static void InvokeCmdSendState(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkServer.active)
            {
                Debug.LogError("Command CmdSendState called on client.");
                return;
            }

            VehicleRigidbodySync sync = (VehicleRigidbodySync)obj;
            // Applies the client's values, stores them as the remembered state and sets the bit,
            // so the next serialization forwards them to clients.
            sync.ReadState(reader, true);
            sync.RememberState();
            sync.SetDirtyBit(StateDirtyBit);
        }

        private void WriteState(NetworkWriter writer)
        {
            writer.Write(m_RigidBody3D.position);
            writer.Write(m_RigidBody3D.rotation);
            writer.Write(m_RigidBody3D.velocity);
            writer.Write(m_RigidBody3D.angularVelocity);
        }

        private void ReadState(NetworkReader reader, bool apply)
        {
            Vector3 position = reader.ReadVector3();
            Quaternion rotation = reader.ReadQuaternion();
            Vector3 velocity = reader.ReadVector3();
            Vector3 angularVelocity = reader.ReadVector3();

            // All four values are read before returning, so the reader moves past them even when
            // they are not applied.
            if (!apply || m_RigidBody3D == null)
            {
                return;
            }

            m_RigidBody3D.MovePosition(position);
            m_RigidBody3D.MoveRotation(rotation);
            m_RigidBody3D.velocity = velocity;
            m_RigidBody3D.angularVelocity = angularVelocity;
        }

        public override bool OnSerialize(NetworkWriter writer, bool initialState)
        {
            if (!initialState && (syncVarDirtyBits & StateDirtyBit) == 0)
            {
                writer.WritePackedUInt32(0u);
                return false;
            }

            if (!initialState)
            {
                writer.WritePackedUInt32(StateDirtyBit);
            }

            if (m_RigidBody3D == null)
            {
                // Without a rigidbody, the transform pose and zero velocities keep the four-value
                // layout that the reader expects.
                writer.Write(transform.position);
                writer.Write(transform.rotation);
                writer.Write(Vector3.zero);
                writer.Write(Vector3.zero);
                return true;
            }

            WriteState(writer);
            return true;
        }

        public override void OnDeserialize(NetworkReader reader, bool initialState)
        {
            if (!initialState && reader.ReadPackedUInt32() == 0)
            {
                return;
            }

            // The authority (and the host, whose rigidbody is the server's) keeps its own state.
            ReadState(reader, !hasAuthority && !isServer);
        }
    }
}
