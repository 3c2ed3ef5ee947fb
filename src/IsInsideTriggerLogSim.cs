/*
 * Decides whether the user's vehicle or a named pallet lies inside a named trigger volume. When
 * loading completes, each scene pallet's box shapes and the vehicle's box shapes are merged into
 * one bounding box per object, stored in that object's local space. Each query rebuilds four
 * horizontal corners of that box from the object's current transform and reports inside only if
 * every corner lies on the positive side of every plane of the trigger. Errors during a query are
 * logged and answered false.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using AGXUnity.Collide;
using AGXUnity.Utils;
using MojoSharp.Context;
using TellaDor.DynamicObject.Services;
using TellaDor.Services;
using UnityEngine;
using Zenject;

public class IsInsideTriggerLogSim : IsInsideTriggerHelper, Zenject.IInitializable
{
    /// <summary>
    /// Allocates the four-corner buffers that every query overwrites, so a corner array is only
    /// valid until the next check.
    /// </summary>
    public IsInsideTriggerLogSim()
    {
        _uvWorldCorners = new Vector3[4];
        _palletCorners = new Dictionary<string, Vector3[]>();
        _palletBounds = new Dictionary<string, Bounds>();
        _palletWorldCorners = new Vector3[4];
    }

    private Bounds _uvLocalBounds;
    private Transform _vehicleTransform;

    private Box[] palletPieces;

    private Dictionary<string, Bounds> _palletBounds;

    #region Initialization

    public void Initialize()
    {
        // GetVehicleBounds, run from Init, reads _vehicleTransform, so the vehicle-ready callback
        // must have fired before loading completes.
        orchestrator.OnLoadComplete += Init;
        vehicleService.SubscribeVehicleReady(() => {
            _vehicleTransform = vehicleService.MainVehicle.Model3D.transform;
        });
    }

    private void Init()
    {
        IsInsideTriggerInit(tmSceneService.MojoManager.Context);
    }

    /// <summary>
    /// Grows a zero-size box at the vehicle origin, so the origin is always inside the result. Each
    /// piece adds a world box centred on its position with extents from its half extents through
    /// TransformVector; pieces carrying SensorAGX or inactive in the hierarchy are left out, and a
    /// piece that throws is logged and skipped.
    /// </summary>
    private Bounds GetVehicleBounds()
    {
        Box[] vehicleAgxGfxLocator = vehicleService.MainVehicle.GetComponentsInVehicle<Box>();
        Bounds vehicleLocalBounds = new Bounds(Vector3.zero, Vector3.zero);
        vehicleLocalBounds.center = _vehicleTransform.position;
        vehicleLocalBounds.size = Vector3.zero;

        foreach (Box vehiclePiece in vehicleAgxGfxLocator)
        {
            Bounds vehiclePieceBounds = new Bounds(Vector3.zero, Vector3.zero);
            vehiclePieceBounds.center = vehiclePiece.transform.position;
            Vector3 halfExtents = Vector3.zero;
            Vector3 worldExtents = Vector3.zero;
            try
            {
                halfExtents = vehiclePiece.HalfExtents;
                worldExtents = vehiclePiece.transform.TransformVector(halfExtents);
                vehiclePieceBounds.extents = worldExtents;

                // isNotSensor is true when a SensorAGX is present, which is why it is negated
                // below.
                bool isNotSensor = ObjectUtil.IsNotNull(vehiclePiece.transform.GetComponent<SensorAGX>());
                bool isActiveHierarchy = vehiclePiece.gameObject.activeInHierarchy;

                if (!isNotSensor && isActiveHierarchy)
                    vehicleLocalBounds.Encapsulate(vehiclePieceBounds);
            }
            catch (Exception e)
            {
                Debug.LogError(e);
            }
        }

        // The world box is re-expressed in the vehicle's local space so it follows the vehicle
        // when corners are rebuilt.
        vehicleLocalBounds.center = _vehicleTransform.InverseTransformPoint(vehicleLocalBounds.center);
        vehicleLocalBounds.extents = _vehicleTransform.InverseTransformVector(vehicleLocalBounds.extents);
        return vehicleLocalBounds;
    }

    private void SetUserVehicleInitInfo()
    {
        _uvLocalBounds = GetVehicleBounds();
    }

    /// <summary>
    /// Trigger planes are set up first, then one bound per scene pallet keyed by its name, then the
    /// vehicle bound; a pallet added to the scene later has no entry, so its queries answer false.
    /// </summary>
    public void IsInsideTriggerInit(MojoSharp.Context.Context context)
    {
        // Do logsim trigger configuration
        SetTriggerInitInfo(context);
        
        foreach (KeyValuePair<string, GameObject> sceneTmPal in tmSceneService.SceneTMPallets)
        {
            _palletBounds[sceneTmPal.Key] = GetPalletBounds(sceneTmPal.Value);
        }

        SetUserVehicleInitInfo();
    }

    /// <summary>
    /// Same merge as for the vehicle, but half extents come from the native AGX box and no piece is
    /// filtered; GetComponentsInChildren without arguments skips inactive children, and the last
    /// result is kept in palletPieces.
    /// </summary>
    private Bounds GetPalletBounds(GameObject palletGO)
    {
        palletPieces = GetPalletPieces(palletGO);
        Bounds palletLocalBounds = new Bounds(Vector3.zero, Vector3.zero);
        palletLocalBounds.center = palletGO.transform.position;
        palletLocalBounds.size = Vector3.zero;

        foreach (Box palletPiece in palletPieces)
        {
            Bounds palletPieceBounds = new Bounds(Vector3.zero, Vector3.zero);
            palletPieceBounds.center = palletPiece.transform.position;
            Vector3 halfExtents = palletPiece.NativeShape.asBox().getHalfExtents().ToVector3();
            Vector3 worldExtents = palletPiece.transform.TransformVector(halfExtents);
            palletPieceBounds.extents = worldExtents;
            palletLocalBounds.Encapsulate(palletPieceBounds);
        }

        palletLocalBounds.center = palletGO.transform.InverseTransformPoint(palletLocalBounds.center);
        palletLocalBounds.extents = palletGO.transform.InverseTransformVector(palletLocalBounds.extents);
        return palletLocalBounds;
    }

    private Box[] GetPalletPieces(GameObject palletGO)
    {
        return palletGO.GetComponentsInChildren<Box>();
    }

    private void PalletWorldCornersUpdate(GameObject palletGO, Bounds palletLocalBounds)
    {
        // Pallet world corners calculus
        Vector3 localToWorldCenter = palletGO.transform.TransformVector(palletLocalBounds.center);
        // Only the X and Z extents are used, so the corners form a rectangle at the centre's
        // height and height is never tested; corners 0 to 3 are (+x,+z), (+x,-z), (-x,+z),
        // (-x,-z).
        _palletWorldCorners[0] = palletGO.transform.position + localToWorldCenter +
                                 palletGO.transform.right * palletLocalBounds.extents.x +
                                 palletGO.transform.forward * palletLocalBounds.extents.z;
        _palletWorldCorners[1] = palletGO.transform.position + localToWorldCenter +
                                 palletGO.transform.right * palletLocalBounds.extents.x -
                                 palletGO.transform.forward * palletLocalBounds.extents.z;
        _palletWorldCorners[2] = palletGO.transform.position + localToWorldCenter -
                                 palletGO.transform.right * palletLocalBounds.extents.x +
                                 palletGO.transform.forward * palletLocalBounds.extents.z;
        _palletWorldCorners[3] = palletGO.transform.position + localToWorldCenter -
                                 palletGO.transform.right * palletLocalBounds.extents.x -
                                 palletGO.transform.forward * palletLocalBounds.extents.z;
    }

    private void UvWorldCornersUpdate()
    {
        // Update Vehicle Corners
        Vector3 localToWorldCenter = _vehicleTransform.TransformVector(_uvLocalBounds.center);
        // Same construction as the pallet corners, using the vehicle transform and the bound
        // computed at init.
        _uvWorldCorners[0] = _vehicleTransform.position + localToWorldCenter +
                             _vehicleTransform.right * _uvLocalBounds.extents.x +
                             _vehicleTransform.forward * _uvLocalBounds.extents.z;
        _uvWorldCorners[1] = _vehicleTransform.position + localToWorldCenter +
                             _vehicleTransform.right * _uvLocalBounds.extents.x -
                             _vehicleTransform.forward * _uvLocalBounds.extents.z;
        _uvWorldCorners[2] = _vehicleTransform.position + localToWorldCenter -
                             _vehicleTransform.right * _uvLocalBounds.extents.x +
                             _vehicleTransform.forward * _uvLocalBounds.extents.z;
        _uvWorldCorners[3] = _vehicleTransform.position + localToWorldCenter -
                             _vehicleTransform.right * _uvLocalBounds.extents.x -
                             _vehicleTransform.forward * _uvLocalBounds.extents.z;
    }

    #endregion

    #region Bool Calculations

    /// <summary>
    /// Any corner on the negative side of any plane answers false at once, and a trigger with no
    /// planes answers true. An unknown pallet or trigger name throws inside the try and is logged
    /// and answered false.
    /// </summary>
    private bool IsPalletInsideTrigger(string triggerName, string palletName)
    {
        try
        {
            //Finding Pallet based on it's name
            GameObject palletGO = tmSceneService.SceneTMPallets[palletName];
            PalletWorldCornersUpdate(palletGO, _palletBounds[palletName]);

            foreach (Plane plane in _sceneTriggerPlanes[triggerName])
            {
                foreach (Vector3 palletPlaneCorner in _palletWorldCorners)
                {
                    if (!plane.GetSide(palletPlaneCorner))
                        return false;
                }
            }

            return true;
        }
        catch (Exception e)
        {
            Debug.LogError("Could not finish IsPalletInsideTrigger calculations. Exception:\n" + e);
            return false;
        }
    }

    /// <summary>
    /// Same test for the vehicle, whose corners depend on the bound and transform set at init.
    /// </summary>
    private bool IsUVInsideTrigger(string triggerName)
    {
        try
        {
            UvWorldCornersUpdate();

            // Asking for collisions with trigger planes
            foreach (Plane plane in _sceneTriggerPlanes[triggerName])
            {
                foreach (Vector3 uvCorner in _uvWorldCorners)
                {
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

    #endregion

    /// <summary>
    /// A non-empty pallet name tests that pallet; a null or empty name tests the user's vehicle
    /// instead.
    /// </summary>
    public bool IsInsideTrigger(string triggerName, string palletName)
    {
        bool isPalletInsideTrigger;

        if (!string.IsNullOrEmpty(palletName))
        {
            isPalletInsideTrigger = IsPalletInsideTrigger(triggerName, palletName);
        }
        else
        {
            isPalletInsideTrigger = IsUVInsideTrigger(triggerName);
        }

        return isPalletInsideTrigger;
    }
}
