// Stand-in for DeformableSurface (the Deformable Surface asset: a snow or mud surface that objects sink
// into). A plain stand-in without a solver: nothing presses into it here, so the collision offsets stay 0;
// its offset map (a texture, one texel a point, 0..1 of Data.MaxOffsetValue), its neighbours and its enabled
// state are held as the code sets them.
using System.Collections.Generic;
using UnityEngine;

public class DeformableSurface : MonoBehaviour
{
    public DeformableSurfaceData Data = new DeformableSurfaceData();

    public bool DeformEnabled = true;

    public Texture2D OffsetMap = new Texture2D(64, 64);

    private readonly List<DeformableSurface> neighbours = new List<DeformableSurface>();

    public void Init(List<DeformableSurface> surfaces)
    {
        neighbours.Clear();
        if (surfaces != null)
        {
            neighbours.AddRange(surfaces);
        }
    }

    public void Restore()
    {
    }

    // How deep the surface is pressed in at a world point (how far an object there has sunk).
    public float GetCollisionOffset(Vector3 worldPoint)
    {
        return 0f;
    }
}

[System.Serializable]
public class DeformableSurfaceData
{
    public float MaxOffsetValue = 1f;
}
