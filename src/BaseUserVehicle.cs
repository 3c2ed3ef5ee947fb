using System;
using System.Collections.Generic;
using System.Linq;
using Perception;
using TellaDor.Vehicles;
using UnityEngine;
using VehicleDynamics;
using VehicleDynamics.Breakdown;
using VehicleDynamics.ComponentBasedModel;
using VehicleFactory;

/// <summary>
/// Root component of a user vehicle (the motor vehicle or one of its trailers), on the root of its physics vehicle,
/// which its factory instantiates. Create makes its graphic model and has its behaviours (the container) instantiate
/// their pieces; Initialize runs their initialization, in Order, and tells when the vehicle is ready; from then on it
/// updates them and keeps the graphic model on the physics vehicle. A respawn disables the physics, moves the
/// vehicle (a trailer keeps its place behind the vehicle in front of it) and enables the physics again.
/// </summary>
public class BaseUserVehicle : MonoBehaviour, IUserVehicle
{
    [SerializeField] private Container behaviours;

    private List<IUserVehicleBehaviour> orderedBehaviours;
    private BaseUserVehicle frontUserVehicle;
    private Vector3 positionFromFront;
    private Quaternion rotationFromFront;
    private Rigidbody[] bodies;
    private bool[] bodiesWereKinematic;

    /// <summary>
    /// The motor vehicle of the chain, for a trailer; null for the motor vehicle.
    /// </summary>
    protected BaseUserVehicle motorUserVehicle;

    public int Id { get; private set; }

    public bool IsReady { get; private set; }

    public IVehicle Dynamics { get; private set; }

    public GameObject Model3D { get; private set; }

    public IVehiclePerceptionController PerceptionController => GetComponentInVehicle<IVehiclePerceptionController>();

    public IBreakdownController BreakdownController => GetComponentInVehicle<IBreakdownController>();

    public bool PhysicsEnabled { get; private set; } = true;

    /// <summary>
    /// Places the vehicle under the parent, makes its graphic model, hangs its physics vehicle behind the front one and
    /// has its behaviours instantiate their pieces. The front vehicle and its factory are those the vehicle hangs from
    /// (null for the motor vehicle).
    /// </summary>
    public void Create(Transform parent, VehicleFactory.VehicleFactory factory, BaseUserVehicle frontUserVehicle, VehicleFactory.VehicleFactory frontFactory, BaseUserVehicle motorUserVehicle)
    {
        Id = factory.Id;
        this.frontUserVehicle = frontUserVehicle;
        this.motorUserVehicle = motorUserVehicle;
        transform.SetParent(parent);

        Model3D = factory.InstantiateModel3D();
        Model3D.transform.SetParent(parent);
        Model3D.transform.SetPositionAndRotation(transform.position, transform.rotation);

        Dynamics = GetComponentInChildren<IVehicle>();
        if (frontUserVehicle != null)
        {
            ((Vehicle)frontUserVehicle.Dynamics).SetVehicleBehind((Vehicle)Dynamics);
        }

        behaviours.Init();
        orderedBehaviours = behaviours.OrderBy(behaviour => behaviour.Order).ToList();
        orderedBehaviours.ForEach(behaviour => behaviour.Instantiate(parent, factory, frontUserVehicle, frontFactory));
    }

    /// <summary>
    /// Initializes the behaviours, hands the vehicle to the components of the physics vehicle that work on it (its
    /// input) and calls onReady once the vehicle is ready.
    /// </summary>
    public void Initialize(Action onReady)
    {
        // A vehicle of the component-based model (an AGX forklift) has no physics engine that initializes it on
        // enabling, as VPP does its vehicle: it is initialized here, before the behaviours look up its components.
        ConfigurableVehicle configurableVehicle = Dynamics as ConfigurableVehicle;
        if (configurableVehicle != null && !configurableVehicle.IsReady())
        {
            configurableVehicle.Init();
        }
        orderedBehaviours.ForEach(behaviour => behaviour.InitMyself());
        orderedBehaviours.ForEach(behaviour => behaviour.InitWithDependencies(behaviours));
        orderedBehaviours.ForEach(behaviour => behaviour.ApplySerializedSettings());
        orderedBehaviours.ForEach(behaviour => behaviour.ApplyParsedSettings());
        foreach (IUserVehicleReliant reliant in GetComponentsInChildren<IUserVehicleReliant>())
        {
            reliant.SetUserVehicle(this);
        }

        IsReady = true;
        onReady();
    }

    public void Dispose()
    {
        IsReady = false;
        orderedBehaviours.ForEach(behaviour => behaviour.Dispose());
    }

    /// <summary>
    /// Tells whether the transform belongs to the vehicle (its physics vehicle or its graphic model).
    /// </summary>
    public bool IsChild(Transform t)
    {
        return t.IsChildOf(transform) || t.IsChildOf(Model3D.transform);
    }

    public void AddChild(Transform child)
    {
        TransformUtils.AddChildAndResetItsLocalPositionAndRotation(Model3D.transform, child);
    }

    public T GetComponentInVehicle<T>() where T : class
    {
        return behaviours.GetVehicleComponent<T>();
    }

    public T[] GetComponentsInVehicle<T>() where T : class
    {
        return behaviours.GetVehicleComponents<T>();
    }

    /// <summary>
    /// Starts a respawn: the behaviours are told, and the bodies stop and become kinematic.
    /// </summary>
    public void DisablePhysics()
    {
        if (frontUserVehicle != null)
        {
            positionFromFront = frontUserVehicle.transform.InverseTransformPoint(transform.position);
            rotationFromFront = Quaternion.Inverse(frontUserVehicle.transform.rotation) * transform.rotation;
        }

        orderedBehaviours.ForEach(behaviour => behaviour.StartSpawn());

        bodies = GetComponentsInChildren<Rigidbody>();
        bodiesWereKinematic = bodies.Select(body => body.isKinematic).ToArray();
        foreach (Rigidbody body in bodies)
        {
            body.velocity = Vector3.zero;
            body.angularVelocity = Vector3.zero;
            body.isKinematic = true;
        }
        PhysicsEnabled = false;
    }

    /// <summary>
    /// Moves the vehicle there; a trailer goes to its place behind the (already moved) vehicle in front of it.
    /// </summary>
    public void SetPosition(Vector3 position, Quaternion rotation)
    {
        if (frontUserVehicle != null)
        {
            position = frontUserVehicle.transform.TransformPoint(positionFromFront);
            rotation = frontUserVehicle.transform.rotation * rotationFromFront;
        }
        transform.SetPositionAndRotation(position, rotation);
        Model3D.transform.SetPositionAndRotation(position, rotation);
    }

    /// <summary>
    /// Ends a respawn: the bodies get back their kinematic state and the behaviours are told.
    /// </summary>
    public void EnablePhysics()
    {
        for (int i = 0; i < bodies.Length; i++)
        {
            bodies[i].isKinematic = bodiesWereKinematic[i];
        }
        PhysicsEnabled = true;

        orderedBehaviours.ForEach(behaviour => behaviour.EndSpawn());
    }

    private void Update()
    {
        if (!IsReady) return;
        orderedBehaviours.ForEach(behaviour => behaviour.OnUpdate());
    }

    private void FixedUpdate()
    {
        if (!IsReady) return;
        orderedBehaviours.ForEach(behaviour => behaviour.OnFixedUpdate());
    }

    private void LateUpdate()
    {
        if (!IsReady) return;
        Model3D.transform.SetPositionAndRotation(transform.position, transform.rotation);
    }
}
