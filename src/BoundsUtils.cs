using UnityEngine;

public static class BoundsUtils
{
    /// <summary>
    /// True when the bounds contained (local to containedTransform) lie wholly inside the bounds container
    /// (local to containerTransform): every corner of the one, in the space of the other, is inside it.
    /// </summary>
    public static bool Contains(Bounds container, Transform containerTransform, Bounds contained, Transform containedTransform)
    {
        Vector3 min = contained.min;
        Vector3 max = contained.max;
        for (int corner = 0; corner < 8; corner++)
        {
            Vector3 local = new Vector3((corner & 1) == 0 ? min.x : max.x, (corner & 2) == 0 ? min.y : max.y, (corner & 4) == 0 ? min.z : max.z);
            Vector3 world = containedTransform.TransformPoint(local);
            if (!container.Contains(containerTransform.InverseTransformPoint(world)))
            {
                return false;
            }
        }
        return true;
    }
}
