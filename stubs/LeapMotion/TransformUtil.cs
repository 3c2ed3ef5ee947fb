// Stand-in for Leap.Unity.TransformUtil (Leap Motion Unity modules): rotations from a transform's local space.
using UnityEngine;

namespace Leap.Unity
{
    public static class TransformUtil
    {
        // The world rotation of a rotation given in the transform's local space.
        public static Quaternion TransformRotation(this Transform transform, Quaternion rotation)
        {
            return transform.rotation * rotation;
        }
    }
}
