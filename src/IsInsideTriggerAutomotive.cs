/*
 * Answers whether the whole footprint of the main vehicle lies inside a named Training Manager
 * trigger. Once loading completes, Init builds the side planes of every trigger; when the vehicle
 * is ready, its transform and local bounds are cached. Each query moves four footprint corners
 * into world space and tests them against all planes of the trigger, so a vehicle crossing any
 * edge counts as outside.
 */
using System;
using UnityEngine;

/// <summary>
/// Tells whether the user vehicle of a driving exercise is inside a trigger of the Training Manager exercise: all
/// the corners of its footprint are inside the trigger's planes. It has no pallets.
/// </summary>
public class IsInsideTriggerAutomotive : IsInsideTriggerHelper, Zenject.IInitializable, IIsInsideTriggerHelper
{
    private Bounds _uvLocalBounds;
    private Transform _vehicleTransform;

    public IsInsideTriggerAutomotive()
    {
        _uvWorldCorners = new Vector3[4];
    }

    public void Initialize()
    {
        // Init unsubscribes itself, so the planes are built only on the first load completion
        // after Initialize.
        orchestrator.OnLoadComplete += Init;
        vehicleService.SubscribeVehicleReady(() =>
        {
            _vehicleTransform = vehicleService.MainVehicle.Dynamics.GetInteriorComponent<VehicleDynamics.IVehicleTransform>().Transform;
            _uvLocalBounds = vehicleService.MainVehicle.Dynamics.GetInteriorComponent<VehicleDynamics.IVehicleSizeQuery>().Bounds;
        });
    }

    private void Init()
    {
        orchestrator.OnLoadComplete -= Init;
        SetTriggerInitInfo(tmSceneService.MojoManager.Context);
    }

    private void UvWorldCornersUpdate()
    {
        Vector3 extents = _uvLocalBounds.extents;
        // The offsets are zero in y, so only the x and z extents matter: center (0,1,0) and
        // extents (1,1,2) give local corners (1,1,2), (1,1,-2), (-1,1,2) and (-1,1,-2).
        _uvWorldCorners[0] = _vehicleTransform.TransformPoint(_uvLocalBounds.center + new Vector3(extents.x, 0f, extents.z));
        _uvWorldCorners[1] = _vehicleTransform.TransformPoint(_uvLocalBounds.center + new Vector3(extents.x, 0f, -extents.z));
        _uvWorldCorners[2] = _vehicleTransform.TransformPoint(_uvLocalBounds.center + new Vector3(-extents.x, 0f, extents.z));
        _uvWorldCorners[3] = _vehicleTransform.TransformPoint(_uvLocalBounds.center + new Vector3(-extents.x, 0f, -extents.z));
    }

    public bool IsInsideTrigger(string triggerName, string palletName)
    {
        // A query made before the vehicle is ready (null transform) or with an unknown trigger
        // name throws, and the catch below answers false.
        try
        {
            UvWorldCornersUpdate();

            foreach (Plane plane in _sceneTriggerPlanes[triggerName])
            {
                foreach (Vector3 uvCorner in _uvWorldCorners)
                {
                    // The planes face inwards and GetSide is true only strictly on the normal's
                    // side, so a corner lying on a plane also fails.
                    if (!plane.GetSide(uvCorner))
                        return false;
                }
            }

            return true;
        }
        catch (Exception e)
        {
            Debug.LogError("Could not finish IsUVInsideTrigger calculations. Exception:\n" + e);
            return false;
        }
    }
}
