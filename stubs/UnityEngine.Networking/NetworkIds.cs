// Stand-in for UnityEngine.Networking.NetworkInstanceId and NetworkHash128 (UNet HLAPI): the id the server
// gives a spawned object, and the 128-bit id of a spawnable prefab (its asset id).
using System;
using System.Text;

namespace UnityEngine.Networking
{
    [Serializable]
    public struct NetworkInstanceId : IEquatable<NetworkInstanceId>
    {
        public static readonly NetworkInstanceId Invalid = new NetworkInstanceId(uint.MaxValue);

        internal static readonly NetworkInstanceId Zero = new NetworkInstanceId(0);

        private uint m_Value;

        public NetworkInstanceId(uint value)
        {
            m_Value = value;
        }

        public uint Value
        {
            get { return m_Value; }
        }

        public bool IsEmpty()
        {
            return m_Value == 0;
        }

        public bool Equals(NetworkInstanceId other)
        {
            return m_Value == other.m_Value;
        }

        public override bool Equals(object obj)
        {
            return obj is NetworkInstanceId && Equals((NetworkInstanceId)obj);
        }

        public override int GetHashCode()
        {
            return (int)m_Value;
        }

        public static bool operator ==(NetworkInstanceId c1, NetworkInstanceId c2)
        {
            return c1.m_Value == c2.m_Value;
        }

        public static bool operator !=(NetworkInstanceId c1, NetworkInstanceId c2)
        {
            return c1.m_Value != c2.m_Value;
        }

        public override string ToString()
        {
            return m_Value.ToString();
        }
    }

    [Serializable]
    public struct NetworkHash128 : IEquatable<NetworkHash128>
    {
        /// <summary>
        /// The 16 bytes sit in one array that copies of the struct share, where Unity keeps them as
        /// sixteen byte fields of each copy; a default value has no array, so ToBytes then gives 16
        /// zero bytes.
        /// </summary>
        private byte[] bytes;

        public bool IsValid()
        {
            if (bytes == null)
            {
                return false;
            }
            foreach (var b in bytes)
            {
                if (b != 0)
                {
                    return true;
                }
            }
            return false;
        }

        internal static NetworkHash128 FromBytes(byte[] value)
        {
            return new NetworkHash128 { bytes = value };
        }

        internal byte[] ToBytes()
        {
            return bytes ?? new byte[16];
        }

        public bool Equals(NetworkHash128 other)
        {
            var mine = ToBytes();
            var theirs = other.ToBytes();
            for (var i = 0; i < 16; i++)
            {
                if (mine[i] != theirs[i])
                {
                    return false;
                }
            }
            return true;
        }

        public override bool Equals(object obj)
        {
            return obj is NetworkHash128 && Equals((NetworkHash128)obj);
        }

        public override int GetHashCode()
        {
            var value = ToBytes();
            return BitConverter.ToInt32(value, 0) ^ BitConverter.ToInt32(value, 12);
        }

        public override string ToString()
        {
            var text = new StringBuilder(32);
            foreach (var b in ToBytes())
            {
                text.Append(b.ToString("x2"));
            }
            return text.ToString();
        }
    }
}
