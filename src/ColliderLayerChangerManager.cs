using System;
using UnityEngine;

/// <summary>
/// Puts the colliders of a vehicle in its layer (the default layer, P_UserVehicle for the user vehicle), so that the
/// queries that look for the vehicle's colliders find them by that layer. An empty layer leaves the colliders as they
/// are, and the mask then takes every layer.
/// </summary>
[Serializable]
public class ColliderLayerChangerManager
{
    public string defaultLayer;

    public LayerMask LayerMask { get; private set; }

    public void CalculateLayerMask()
    {
        LayerMask = string.IsNullOrEmpty(defaultLayer) ? (LayerMask)(~0) : (LayerMask)LayerMask.GetMask(defaultLayer);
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
