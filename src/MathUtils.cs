using UnityEngine;

public static class MathUtils
{
    /// <summary>
    /// Maps value from the range [fromMin, fromMax] to the range [toMin, toMax] (not clamped); from an empty range, to
    /// toMin (as Mathf.InverseLerp).
    /// </summary>
    public static float Scale(this float value, float fromMin, float fromMax, float toMin, float toMax)
    {
        if (fromMax == fromMin)
        {
            return toMin;
        }
        return toMin + (value - fromMin) * (toMax - toMin) / (fromMax - fromMin);
    }

    public static bool AreEquals(this float a, float b)
    {
        return Mathf.Approximately(a, b);
    }

    public static bool IsInRange(float value, float min, float max)
    {
        return value >= min && value <= max;
    }

    public static bool IsMultipleOf(int value, int divisor)
    {
        return value % divisor == 0;
    }

    /// <summary>
    /// Angle in degrees from a to b around axis, in (-180, 180].
    /// </summary>
    public static float SignedAngleBetween(Vector3 a, Vector3 b, Vector3 axis)
    {
        float angle = Vector3.Angle(a, b);
        return Vector3.Dot(axis, Vector3.Cross(a, b)) < 0f ? -angle : angle;
    }

    /// <summary>
    /// Angle in degrees brought into [0, 360).
    /// </summary>
    public static float To360Limit(float angle)
    {
        angle %= 360f;
        return angle < 0f ? angle + 360f : angle;
    }

    /// <summary>
    /// Angle in degrees brought into (-180, 180].
    /// </summary>
    public static float ToNegativeAngle(float angle)
    {
        angle = To360Limit(angle);
        return angle > 180f ? angle - 360f : angle;
    }

    /// <summary>
    /// Euler angles in degrees, each brought into (-180, 180].
    /// </summary>
    public static Vector3 ToNegativeAngle(Vector3 angles)
    {
        return new Vector3(ToNegativeAngle(angles.x), ToNegativeAngle(angles.y), ToNegativeAngle(angles.z));
    }

    /// <summary>
    /// Value cut (toward zero) to that number of decimals.
    /// </summary>
    public static float Truncate(this float value, int decimals)
    {
        float factor = Mathf.Pow(10f, decimals);
        return (float)System.Math.Truncate(value * factor) / factor;
    }

    /// <summary>
    /// Interpolates euler angles (degrees) the short way round each axis.
    /// </summary>
    public static Vector3 LerpRotation(Vector3 from, Vector3 to, float t)
    {
        return new Vector3(LerpAngle(from.x, to.x, t), LerpAngle(from.y, to.y, t), LerpAngle(from.z, to.z, t));
    }

    private static float LerpAngle(float from, float to, float t)
    {
        return from + ToNegativeAngle(to - from) * Mathf.Clamp(t, 0f, 1f);
    }
}
