using System;
using UnityEngine;

/// <summary>
/// Helpers for the lights of the vehicles.
/// </summary>
public static class VehicleLightsUtils
{
    /// <summary>
    /// Hangs the handlebar elements (the lights of a motorbike's handlebar piece) from the handlebar, where they are,
    /// so that they turn with it. Nothing is done when the vehicle has no handlebar or the piece no elements.
    /// </summary>
    public static void PositionHandlebarLights(Func<HandlebarDescriptor> getHandlebarDescriptor, Func<HandlebarElementsDescriptor> getHandlebarElementsDescriptor)
    {
        HandlebarDescriptor handlebarDescriptor = getHandlebarDescriptor();
        HandlebarElementsDescriptor elementsDescriptor = getHandlebarElementsDescriptor();
        if (handlebarDescriptor == null || elementsDescriptor == null)
        {
            return;
        }

        foreach (Transform element in elementsDescriptor.handlebarElements)
        {
            element.SetParent(handlebarDescriptor.handlebar, true);
        }
    }
}
