using UnityEngine;

/// <summary>
/// The 7 LOD distances of a culling camera, as an asset that several cameras and sceneries share.
/// </summary>
public class CullingDistance : ScriptableObject
{
    public float[] cullingDistances = new float[7];
}
