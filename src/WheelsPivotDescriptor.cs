using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The wheel pivots of a vehicle model (front and back) and the wheel models placed on them from the texture atlas.
/// </summary>
public class WheelsPivotDescriptor : VehicleTextureDescriptor
{
    public static class OffsetTextures
    {
        // The wheel atlas has 4 rows (WheelPivotCreator picks a row in 0..3): one row is a quarter of the texture in Y.
        public static readonly Vector4 OffsetY = new Vector4(0f, 0.25f, 0f, 0f);
    }

    [SerializeField]
    private List<Transform> frontWheels = new List<Transform>();

    [SerializeField]
    private List<Transform> backWheels = new List<Transform>();

    public List<Transform> FrontWheels
    {
        get { return frontWheels; }
    }

    public List<Transform> BackWheels
    {
        get { return backWheels; }
    }
}
