using System;
using UnityEngine;

/// <summary>
/// Snow particle system of one blade of a snowplow: the prefab spawned on the blade bone and the blade it belongs to.
/// </summary>
[Serializable]
public class BladeParticleSystem
{
    /// <summary>
    /// Blade of the snowplow (the left and the right blade turn on their own).
    /// </summary>
    public enum BladePosition
    {
        Left,
        Right
    }

    public GameObject particleSystemGO;

    public BladePosition bladePosition;
}
