// Stand-in for UnityEngine.Networking.NetworkWriter (UNet HLAPI): writes values into a growing byte
// buffer, little-endian; strings as a byte count and UTF-8; objects by their net id. StartMessage and
// FinishMessage frame a message: a ushort payload length, the short msgType, then the payload.
using System;
using System.Buffers.Binary;
using System.Text;

namespace UnityEngine.Networking
{
    public class NetworkWriter
    {
        private byte[] buffer = new byte[64];
        private int position;

        public short Position
        {
            get { return (short)position; }
        }

        public byte[] ToArray()
        {
            var copy = new byte[position];
            Array.Copy(buffer, copy, position);
            return copy;
        }

        public void SeekZero()
        {
            position = 0;
        }

        public void StartMessage(short msgType)
        {
            SeekZero();
            Write((ushort)0);
            Write(msgType);
        }

        public void FinishMessage()
        {
            var length = position - 4;
            if (length > ushort.MaxValue)
            {
                Debug.LogError("NetworkWriter: message of " + length + " bytes is too long (" + ushort.MaxValue + " at most)");
            }
            BinaryPrimitives.WriteUInt16LittleEndian(buffer.AsSpan(0), (ushort)length);
        }

        private Span<byte> Reserve(int count)
        {
            if (position + count > buffer.Length)
            {
                Array.Resize(ref buffer, Math.Max(buffer.Length * 2, position + count));
            }
            var span = buffer.AsSpan(position, count);
            position += count;
            return span;
        }

        public void Write(byte value)
        {
            Reserve(1)[0] = value;
        }

        public void Write(sbyte value)
        {
            Reserve(1)[0] = (byte)value;
        }

        public void Write(bool value)
        {
            Reserve(1)[0] = value ? (byte)1 : (byte)0;
        }

        public void Write(char value)
        {
            BinaryPrimitives.WriteUInt16LittleEndian(Reserve(2), value);
        }

        public void Write(short value)
        {
            BinaryPrimitives.WriteInt16LittleEndian(Reserve(2), value);
        }

        public void Write(ushort value)
        {
            BinaryPrimitives.WriteUInt16LittleEndian(Reserve(2), value);
        }

        public void Write(int value)
        {
            BinaryPrimitives.WriteInt32LittleEndian(Reserve(4), value);
        }

        public void Write(uint value)
        {
            BinaryPrimitives.WriteUInt32LittleEndian(Reserve(4), value);
        }

        public void Write(long value)
        {
            BinaryPrimitives.WriteInt64LittleEndian(Reserve(8), value);
        }

        public void Write(ulong value)
        {
            BinaryPrimitives.WriteUInt64LittleEndian(Reserve(8), value);
        }

        public void Write(float value)
        {
            BinaryPrimitives.WriteSingleLittleEndian(Reserve(4), value);
        }

        public void Write(double value)
        {
            BinaryPrimitives.WriteDoubleLittleEndian(Reserve(8), value);
        }

        // A null string is written as an empty one.
        public void Write(string value)
        {
            var bytes = Encoding.UTF8.GetBytes(value ?? string.Empty);
            if (bytes.Length > ushort.MaxValue)
            {
                throw new IndexOutOfRangeException("NetworkWriter.Write(string) too long: " + bytes.Length);
            }
            Write((ushort)bytes.Length);
            bytes.CopyTo(Reserve(bytes.Length));
        }

        public void Write(byte[] buffer, int offset, int count)
        {
            buffer.AsSpan(offset, count).CopyTo(Reserve(count));
        }

        // A byte count then the bytes; ReadBytesAndSize reads them back.
        public void WriteBytesAndSize(byte[] buffer, int count)
        {
            Write((ushort)count);
            Write(buffer, 0, count);
        }

        public void WriteBytesFull(byte[] buffer)
        {
            WriteBytesAndSize(buffer ?? new byte[0], buffer == null ? 0 : buffer.Length);
        }

        // 1 to 5 bytes: small values take one byte.
        public void WritePackedUInt32(uint value)
        {
            if (value <= 240)
            {
                Write((byte)value);
            }
            else if (value <= 2287)
            {
                Write((byte)((value - 240) / 256 + 241));
                Write((byte)((value - 240) % 256));
            }
            else if (value <= 67823)
            {
                Write((byte)249);
                Write((byte)((value - 2288) / 256));
                Write((byte)((value - 2288) % 256));
            }
            else if (value <= 16777215)
            {
                Write((byte)250);
                Write((byte)(value & 0xFF));
                Write((byte)((value >> 8) & 0xFF));
                Write((byte)((value >> 16) & 0xFF));
            }
            else
            {
                Write((byte)251);
                Write(value);
            }
        }

        public void Write(Vector2 value)
        {
            Write(value.x);
            Write(value.y);
        }

        public void Write(Vector3 value)
        {
            Write(value.x);
            Write(value.y);
            Write(value.z);
        }

        public void Write(Vector4 value)
        {
            Write(value.x);
            Write(value.y);
            Write(value.z);
            Write(value.w);
        }

        public void Write(Quaternion value)
        {
            Write(value.x);
            Write(value.y);
            Write(value.z);
            Write(value.w);
        }

        public void Write(Color value)
        {
            Write(value.r);
            Write(value.g);
            Write(value.b);
            Write(value.a);
        }

        public void Write(NetworkInstanceId value)
        {
            WritePackedUInt32(value.Value);
        }

        public void Write(NetworkHash128 value)
        {
            Write(value.ToBytes(), 0, 16);
        }

        // An object is written as the net id of its NetworkIdentity (0 for none).
        public void Write(NetworkIdentity value)
        {
            Write(value == null ? NetworkInstanceId.Zero : value.netId);
        }

        public void Write(GameObject value)
        {
            // A GameObject without a NetworkIdentity is written as net id 0 with no message here,
            // where Unity also logs a warning.
            Write(value == null ? null : value.GetComponent<NetworkIdentity>());
        }

        public void Write(MessageBase msg)
        {
            msg.Serialize(this);
        }
    }
}
