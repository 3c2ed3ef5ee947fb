/*
 * Holds the body transform and its maximum lean, 17 by default.
 */
using UnityEngine;

public class BodyLeanDescriptor : BaseVehicleDescriptor
{
    [NotNull]
    public Transform body;
    public float bodyMaxLean = 17;
}
