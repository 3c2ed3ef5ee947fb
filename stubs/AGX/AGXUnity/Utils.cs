// Stand-in for AGXUnity.Utils.Extensions (AGX Dynamics for Unity): conversions between Unity's vectors and
// rotations and AGX's. "Handed" ones also change handedness (Unity is left-handed, AGX right-handed: x is mirrored).
using UnityEngine;

namespace AGXUnity.Utils
{
    public static class Extensions
    {
        public static agx.Vec3 ToVec3(this Vector3 v)
        {
            return new agx.Vec3(v.x, v.y, v.z);
        }

        public static Vector3 ToVector3(this agx.Vec3 v)
        {
            return new Vector3((float)v.x, (float)v.y, (float)v.z);
        }

        public static agx.Vec3 ToHandedVec3(this Vector3 v)
        {
            return new agx.Vec3(-v.x, v.y, v.z);
        }

        public static Vector3 ToHandedVector3(this agx.Vec3 v)
        {
            return new Vector3(-(float)v.x, (float)v.y, (float)v.z);
        }

        public static agx.Quat ToHandedQuat(this Quaternion q)
        {
            return new agx.Quat(-q.x, q.y, q.z, -q.w);
        }
    }
}
