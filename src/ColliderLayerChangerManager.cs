using System;
using UnityEngine;

/// <summary>
/// Puts the colliders of a vehicle in its layer (the default layer, P_UserVehicle for the user vehicle), so that the
/// queries that look for the vehicle's colliders find them by that layer. An empty layer leaves the colliders as they
/// are, and the mask then takes every layer. The mask is calculated when first read if Apply has not run yet (the
/// vehicle measures its size by it when it is enabled, before VPPIntegration applies the layer at Start).
/// </summary>
[Serializable]
public class ColliderLayerChangerManager
{
    public string defaultLayer;

    private LayerMask? layerMask;

    public LayerMask LayerMask
    {
        get
        {
            if (!layerMask.HasValue)
            {
                CalculateLayerMask();
            }
            return layerMask.Value;
        }
    }

    public void CalculateLayerMask()
    {
        layerMask = string.IsNullOrEmpty(defaultLayer) ? (LayerMask)(~0) : (LayerMask)LayerMask.GetMask(defaultLayer);
    }

    public void Apply(GameObject root)
    {
        if (string.IsNullOrEmpty(defaultLayer))
        {
            return;
        }

        int layer = LayerMask.NameToLayer(defaultLayer);
        foreach (Collider collider in root.GetComponentsInChildren<Collider>(true))
        {
            collider.gameObject.layer = layer;
        }
    }
}
