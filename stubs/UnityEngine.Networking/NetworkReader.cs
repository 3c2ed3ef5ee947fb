// Stand-in for UnityEngine.Networking.NetworkReader (UNet HLAPI): reads back, in the same order, what a
// NetworkWriter wrote; object references are looked up by net id among the server's or the client's objects.
using System;
using System.Buffers.Binary;
using System.Text;

namespace UnityEngine.Networking
{
    public class NetworkReader
    {
        private readonly byte[] buffer;
        private int position;

        // Set for messages received by a server-side (true) or client-side (false) connection.
        internal bool? serverSide;

        public NetworkReader(byte[] buffer)
        {
            this.buffer = buffer;
        }

        public uint Position
        {
            get { return (uint)position; }
        }

        public int Length
        {
            get { return buffer.Length; }
        }

        private ReadOnlySpan<byte> Take(int count)
        {
            if (count < 0 || position + count > buffer.Length)
            {
                throw new IndexOutOfRangeException("NetworkReader: reading " + count + " bytes at " + position + " past the end (" + buffer.Length + ")");
            }
            var span = new ReadOnlySpan<byte>(buffer, position, count);
            position += count;
            return span;
        }

        public byte ReadByte()
        {
            return Take(1)[0];
        }

        public bool ReadBoolean()
        {
            return Take(1)[0] != 0;
        }

        public short ReadInt16()
        {
            return BinaryPrimitives.ReadInt16LittleEndian(Take(2));
        }

        public ushort ReadUInt16()
        {
            return BinaryPrimitives.ReadUInt16LittleEndian(Take(2));
        }

        public int ReadInt32()
        {
            return BinaryPrimitives.ReadInt32LittleEndian(Take(4));
        }

        public uint ReadUInt32()
        {
            return BinaryPrimitives.ReadUInt32LittleEndian(Take(4));
        }

        public long ReadInt64()
        {
            return BinaryPrimitives.ReadInt64LittleEndian(Take(8));
        }

        public float ReadSingle()
        {
            return BinaryPrimitives.ReadSingleLittleEndian(Take(4));
        }

        public string ReadString()
        {
            var count = ReadUInt16();
            return Encoding.UTF8.GetString(Take(count));
        }

        public byte[] ReadBytes(int count)
        {
            return Take(count).ToArray();
        }

        public byte[] ReadBytesAndSize()
        {
            return ReadBytes(ReadUInt16());
        }

        public uint ReadPackedUInt32()
        {
            var a0 = ReadByte();
            if (a0 < 241)
            {
                return a0;
            }
            var a1 = ReadByte();
            if (a0 <= 248)
            {
                return 240 + 256 * (uint)(a0 - 241) + a1;
            }
            var a2 = ReadByte();
            if (a0 == 249)
            {
                return 2288 + 256 * (uint)a1 + a2;
            }
            var a3 = ReadByte();
            if (a0 == 250)
            {
                return a1 + ((uint)a2 << 8) + ((uint)a3 << 16);
            }
            var a4 = ReadByte();
            return a1 + ((uint)a2 << 8) + ((uint)a3 << 16) + ((uint)a4 << 24);
        }

        public Vector2 ReadVector2()
        {
            return new Vector2(ReadSingle(), ReadSingle());
        }

        public Vector3 ReadVector3()
        {
            return new Vector3(ReadSingle(), ReadSingle(), ReadSingle());
        }

        public Quaternion ReadQuaternion()
        {
            return new Quaternion(ReadSingle(), ReadSingle(), ReadSingle(), ReadSingle());
        }

        public Color ReadColor()
        {
            return new Color(ReadSingle(), ReadSingle(), ReadSingle(), ReadSingle());
        }

        public NetworkInstanceId ReadNetworkId()
        {
            return new NetworkInstanceId(ReadPackedUInt32());
        }

        public NetworkHash128 ReadNetworkHash128()
        {
            return NetworkHash128.FromBytes(ReadBytes(16));
        }

        // The object of that net id here: on the server's side the server's objects, else the client's.
        public NetworkIdentity ReadNetworkIdentity()
        {
            var netId = ReadNetworkId();
            if (netId.IsEmpty())
            {
                return null;
            }
            // The real reader picks by NetworkServer.active alone; here serverSide, set by the
            // receiving connection, decides first, so a client-side connection finds the client's
            // objects even while a server also runs.
            var identity = (serverSide ?? NetworkServer.active) ? NetworkServer.FindIdentity(netId) : ClientScene.FindIdentity(netId);
            if (identity == null)
            {
                Debug.LogWarning("NetworkReader: no object with netId " + netId);
            }
            return identity;
        }

        public TMsg ReadMessage<TMsg>() where TMsg : MessageBase, new()
        {
            var msg = new TMsg();
            msg.Deserialize(this);
            return msg;
        }
    }
}
