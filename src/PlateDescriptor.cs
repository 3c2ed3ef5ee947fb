using UnityEngine;

/// <summary>
/// The plates of a vehicle model: the pivots where the plate models are placed and the plate each one shows from the
/// texture atlas of plates.
/// </summary>
public class PlateDescriptor : VehicleTextureDescriptor
{
    public static class OffsetTextures
    {
        // The plate atlas has 4 rows (PlateCreator picks a row in 0..3): one row is a quarter of the texture in Y.
        public static readonly Vector4 OffsetY = new Vector4(0f, 0.25f, 0f, 0f);
    }
}
