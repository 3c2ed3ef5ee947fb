/*
 * Converts between vehicle values in -1..1 and platform values in 0..1. To3DofAcceleration orders
 * the axes as (-z, x, y). ToVehicleAcceleration maps them back as (y, z, -x), which undoes that
 * order and sign.
 */
using UnityEngine;

public class OutputTo3DofConverter
{
    public static Vector3 To3DofAcceleration(Vector3 acceleration)
    {
        return new Vector3(MathUtils.Scale(-1f * acceleration.z, -1f, 1f, 0, 1),
                           MathUtils.Scale(acceleration.x, -1f, 1f, 0, 1),
                           MathUtils.Scale(acceleration.y, -1f, 1f, 0, 1));
    }

    /// <summary>
    /// Each component gets the same range mapping that the float overload below applies to a single
    /// value.
    /// </summary>
    public static Vector2 To3DofPitch(Vector2 rotation)
    {
        rotation.x = MathUtils.Scale(rotation.x, -1f, 1f, 0.0f, 1.0f);
        rotation.y = MathUtils.Scale(rotation.y, -1f, 1f, 0.0f, 1.0f);
        return rotation;
    }

    public static float To3DofPitch(float pitch)
    {
        return MathUtils.Scale(pitch, -1f, 1f, 0.0f, 1.0f);
    }

    public static Vector3 ToVehicleAcceleration(Vector3 dofAcceleration)
    {
        return new Vector3(MathUtils.Scale(dofAcceleration.y, 0, 1, -1, 1),
                            MathUtils.Scale(dofAcceleration.z, 0, 1, -1, 1),
                            -1f * MathUtils.Scale(dofAcceleration.x, 0, 1, -1, 1));
    }
}
