/*
 * Helpers over LayerMask bit fields: test one layer, build an all-layers mask, or build a mask
 * from layer names.
 */
using UnityEngine;

public static class LayerMaskExtensions
{
    public static bool IsLayerInLayerMask(this LayerMask mask, int layer)
    {
        return (mask.value & (1 << layer)) != 0;
    }

    public static LayerMask Everything()
    {
        return ~0;
    }

    public static LayerMask NamesToMask(params string[] layerNames)
    {
        return LayerMask.GetMask(layerNames);
    }
}
