/*
 * Holds the hitch transform that a rear hitch's tracker follows.
 */
using UnityEngine;

public class HitchDescriptor : BaseVehicleDescriptor
{
    public Transform hitch;
}
