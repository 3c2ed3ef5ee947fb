/*
 * Adapts a VehicleBase object for integration. Apply destroys the listed game objects, disables
 * the listed components, then reassigns collider layers through a ColliderLayerChangerManager and
 * tells the vehicle its colliders changed. Apply runs in Start when whenToApply is Start, or from
 * the context menu. Editor context-menu helpers fill the lists: axles from wheel names, components
 * from a fixed type list, and objects holding an Animator. OnValidate and Reset check and set up
 * the references in the editor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using VehiclePhysics;

public class VPPIntegration : MonoBehaviour
{
    public VehicleBase vehicle;
    public Rigidbody cameraTarget;

    [Header("When to apply")]
    [Tooltip("Decide when to apply the necessary integration actions")]
    public WhenToApply whenToApply;

    [Header("Colliders Layer")]
    [Tooltip("Keep empty to ignore")]
    
    public ColliderLayerChangerManager layerChanger;

    [Header("List of gameObjects to destroy")]
    public bool destroyGameObjects = true;
    public List<GameObject> gameObjectsToDestroy;

    /// <summary>
    /// Matched by exact type, so components derived from these types are not picked up by the
    /// helpers.
    /// </summary>
    private readonly List<Type> destroyHelp = new List<Type>()
    {
        typeof(Animator)
    };

    [Header("List of components to disable")]
    public bool disableComponents = true;
    public List<MonoBehaviour> componentsToDisable;

    private readonly List<Type> disableHelp = new List<Type>()
    {
        typeof(VPStandardInput),
        typeof(VPAudio),
        typeof(VPPerformanceDisplay)
    };

    [Header("Axle List")]
    public List<AxlePhysicIntegration> axlesIntegrationList;

    private void Start()
    {
        if (whenToApply == WhenToApply.Start)
        {
            Apply();
        }
    }

    [ContextMenu("Apply")]
    public void Apply()
    {
        // Destroy takes effect at the end of the frame, so components on objects scheduled for
        // destruction can still be disabled in the next step.
        DestroyGameObjects();
        DisableComponents();
        ChangeLayer();
    }

    private void DestroyGameObjects()
    {
        if (destroyGameObjects)
        {
            gameObjectsToDestroy.ForEach(go => Destroy(go));
        }
    }

    private void DisableComponents()
    {
        if (disableComponents)
        {
            componentsToDisable.ForEach(component => component.enabled = false);
        }
    }

    private void ChangeLayer()
    {
       // The mask is computed before it is applied. The vehicle is then notified so it picks up
       // the collider changes.
       layerChanger.CalculateLayerMask();
       layerChanger.Apply(gameObject);

        vehicle.NotifyCollidersChanged();
    }

    [ContextMenu("Help Fill")]
    private void HelpWheel()
    {
        vehicle = GetComponent<VehicleBase>();
        HelpFillAxles();
        HelpFillDisableList();
        HelpFillDestroyList();
    }

    [ContextMenu("Help Fill Axles")]
    private void HelpFillAxles()
    {
        if(axlesIntegrationList is null)
        {
            axlesIntegrationList = new List<AxlePhysicIntegration>();
        }
        else
        {
            axlesIntegrationList.Clear();
        }

        VPWheelCollider[] wheels = GetComponentsInChildren<VPWheelCollider>(true);
        // Assumes two wheels per axle; for example, five wheels give two axles, indexed 0 and 1.
        int numWheels = wheels.Length / 2;
        for (int i = 0; i < numWheels; i++)
        {
            AxlePhysicIntegration axle = new AxlePhysicIntegration();
            axle.axleIndex = i;

            ParseName(axle, wheels);

            axlesIntegrationList.Add(axle);
        }
    }

    private void ParseName(AxlePhysicIntegration axle, VPWheelCollider[] wheels)
    {
        // Matches names ending in wheel_, then digits, then _L or _R, ignoring case.
        var wheelRegex = new Regex("wheel_(\\d)+_(L|R)$", RegexOptions.Singleline | RegexOptions.IgnoreCase);

        foreach (VPWheelCollider wheelVPCollider in wheels)
        {
            var name = WheelName(wheelVPCollider);
           
            Match m = wheelRegex.Match(name);
            if (m.Success)
            {
               var index = int.Parse(m.Groups[1].Value);
               var isLeft = m.Groups[2].Value.Contains("L");

                if(axle.axleIndex == index)
                {
                    // A later match for the same index and side overwrites an earlier one.
                    if (isLeft) axle.leftWheelCollider = wheelVPCollider;
                    else axle.rightWheelCollider = wheelVPCollider;
                }
            }
        }
    }

    private string WheelName(VPWheelCollider wheel)
    {
       // Prefers the name of the visual wheel transform and falls back to the collider object's
       // name.
       return wheel.wheelTransform != null ? wheel.wheelTransform.name : wheel.name;
    }

    [ContextMenu("Help Fill Disable List")]
    private void HelpFillDisableList()
    {
        MonoBehaviour[] components = GetComponentsInChildren<MonoBehaviour>(true);

        foreach (MonoBehaviour component in components)
        {
            // The exact type decides membership. The alreadyAdded check keeps repeated Help Fill
            // runs from adding duplicates.
            bool toAdd = disableHelp.Contains(component.GetType());
            bool alreadyAdded = componentsToDisable.Contains(component);

            if (toAdd && !alreadyAdded)
            {
                componentsToDisable.Add(component);
            }
        }
    }

    [ContextMenu("Help Fill Destroy List")]
    private void HelpFillDestroyList()
    {
        Component[] components = GetComponentsInChildren<Component>(true);

        foreach (Component component in components)
        {
            bool toAdd = destroyHelp.Contains(component.GetType());
            // Each game object is added once, even when several of its components match.
            bool alreadyAdded = gameObjectsToDestroy.Contains(component.gameObject);

            if (toAdd && !alreadyAdded)
            {
                gameObjectsToDestroy.Add(component.gameObject);
            }
        }
    }

    private void OnValidate()
    {
        // Without a vehicle the axle checks are skipped after logging.
        if (vehicle == null)
        {
            Debug.LogError("Vehicle reference is empty in: " + GetType().Name + " " + gameObject.name, gameObject);
            return;
        }

        ValidateAxles();
    }

    private void Reset()
    {
        // Sets a default layer name on the layer changer and takes this object's Rigidbody as the
        // camera target.
        layerChanger.defaultLayer = "P_UserVehicle";
        cameraTarget = GetComponent<Rigidbody>();
    }

    private void ValidateAxles()
    {
        if (axlesIntegrationList.Count == 0)
        {
            Debug.LogError("Axle list is empty. Please check: " + GetType().Name, gameObject);
        }
        // All returns true on an empty list, so an empty list reports only the first error.
        if (!axlesIntegrationList.All(axle => axle.IsValid()))
        {
            Debug.LogError("There is some VPCollider empty in an axle. Please check: " + GetType().Name, gameObject);
        }
    }

    public enum WhenToApply
    {
        Start,
        OnDemand
    }

    [Serializable]
    public class AxlePhysicIntegration
    {
        public int axleIndex;

        public VPWheelCollider leftWheelCollider;
        public VPWheelCollider rightWheelCollider;
        public VPWheelCollider uniqueWheelCollider;

        public VPWheelCollider LeftWheelCollider => leftWheelCollider;
        public VPWheelCollider RightWheelCollider => rightWheelCollider;
        public VPWheelCollider UniqueWheelCollider => uniqueWheelCollider;

        /// <summary>
        /// True only when a unique wheel is set and both side wheels are empty.
        /// </summary>
        public bool HasUniqueWheel => uniqueWheelCollider != null && leftWheelCollider == null && rightWheelCollider == null;

        public bool IsValid()
        {
            // Valid with both side wheels or with a unique wheel; for example, a left wheel alone
            // is invalid.
            if (leftWheelCollider != null && rightWheelCollider != null) return true;

            return uniqueWheelCollider != null;
        }
    }

}
