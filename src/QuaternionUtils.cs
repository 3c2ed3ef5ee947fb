using UnityEngine;

public static class QuaternionUtils
{
    /// <summary>
    /// Rotation around the forward (z) axis, in radians, as Unity's euler order (z, x, y) gives it.
    /// </summary>
    public static float GetRoll(this Quaternion q)
    {
        return (float)System.Math.Atan2(2.0 * (q.x * q.y + q.w * q.z), q.w * q.w - q.x * q.x + q.y * q.y - q.z * q.z);
    }
}
