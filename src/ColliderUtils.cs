using System.Linq;
using UnityEngine;

/// <summary>
/// Overlap tests between the colliders of two GameObjects (and their children), by the colliders' world bounds.
/// </summary>
public static class ColliderUtils
{
    /// <summary>
    /// Whether an enabled collider on the layer in one object overlaps an enabled collider on the layer in the other.
    /// </summary>
    public static bool AreGameObjectCollidersWithLocalTagOverlapping(GameObject first, GameObject second, int layer)
    {
        Collider[] firstColliders = first.GetComponentsInChildren<Collider>().Where(c => c.gameObject.layer == layer).ToArray();
        Collider[] secondColliders = second.GetComponentsInChildren<Collider>().Where(c => c.gameObject.layer == layer).ToArray();

        return AreOverlapping(firstColliders, secondColliders);
    }

    /// <summary>
    /// Whether an enabled collider in one object overlaps an enabled collider in the other (inactive children included or not).
    /// </summary>
    public static bool AreGameObjectCollidersOverlapping(GameObject first, GameObject second, bool includeInactive)
    {
        return AreOverlapping(first.GetComponentsInChildren<Collider>(includeInactive), second.GetComponentsInChildren<Collider>(includeInactive));
    }

    private static bool AreOverlapping(Collider[] firstColliders, Collider[] secondColliders)
    {
        foreach (Collider first in firstColliders.Where(c => c.enabled))
        {
            foreach (Collider second in secondColliders.Where(c => c.enabled))
            {
                if (AreOverlapping(first.bounds, second.bounds))
                {
                    return true;
                }
            }
        }
        return false;
    }

    private static bool AreOverlapping(Bounds first, Bounds second)
    {
        return first.min.x <= second.max.x && first.max.x >= second.min.x
            && first.min.y <= second.max.y && first.max.y >= second.min.y
            && first.min.z <= second.max.z && first.max.z >= second.min.z;
    }
}
