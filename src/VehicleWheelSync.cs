/*
 * Mirrors wheel spin and steering from the instance with authority to the other clients. Each
 * NetUpdate the authority reads every bound physics wheel and sends one command per wheel, then a
 * closing command with a timestamp. The server relays both as RPCs. Remote clients collect the
 * wheel values in tempPackages and turn each closed set into an InterpolationPackage on the
 * timeLine stack. FixedUpdate then moves a delayed SyncTime clock between a from and a to package
 * and poses the graphic wheels from it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ModestTree;
using UnityEngine;
using UnityEngine.Networking;
using VehicleDynamics;
using Zenject;

public class VehicleWheelSync : NetAuthorityBehaviour
{
    /// <summary>
    /// Order defines the wheel index used in RPCs, in packages and by the index fallback in
    /// AlternativeFillPhysicsWheels.
    /// </summary>
    public List<GraphicWheelWithPhysics> wheels = new List<GraphicWheelWithPhysics>();

    /// <summary>
    /// One slot per wheel, overwritten by each RpcReceiveWheel and copied whole when a stream is
    /// finished.
    /// </summary>
    private readonly List<WheelPackage> tempPackages = new List<WheelPackage>();
    /// <summary>
    /// Being a stack, Pop returns the newest snapshot, so StartInterpolation takes the latest as
    /// toPackage and the one before it as fromPackage.
    /// </summary>
    private readonly Stack<InterpolationPackage> timeLine = new Stack<InterpolationPackage>();

    /// <summary>
    /// Seconds that SyncTime is placed behind fromPackage.timeStamp whenever interpolation
    /// (re)starts.
    /// </summary>
    private float delay = 0.33f;

    [Inject] private IVehicleService vehicleService;

    private InterpolationPackage fromPackage;
    private bool newPackage;
    private InterpolationPackage toPackage;
    private bool initialized;
    private float SyncTime { get; set; }
    private bool interpolating;
    private const float MaxDelay = 0.5f;
    private float deltaSyncTime;
    
    private const float pi2 = Mathf.PI * 2;

    protected override void NetStart()
    {
        // Pre-sizing lets RpcReceiveWheel assign by index; its bounds check drops indices at or
        // beyond this count.
        for (var i = 0; i < wheels.Count; i++) tempPackages.Add(default);

        if (ObjectUtil.IsNull(vehicleService))
        {
            // Without the service, the component is marked ready at once and no physics wheel
            // binding runs.
            initialized = true;
            return;
        }
        
        vehicleService.SubscribeVehicleReady(OnReady);
    }

    private void OnReady()
    {
        var vehicle = GetComponentInParent<VehiclePhysics.VehicleBase>();
        // The initialized check makes binding happen at most once, even if the ready callback
        // fires again.
        if (ObjectUtil.IsNull(vehicle) || initialized)
        {
            return;
        }
        
        MainFillPhysicsWheels(vehicle);
        AlternativeFillPhysicsWheels(vehicle);

        initialized = true;
    }

    private void MainFillPhysicsWheels(VehiclePhysics.VehicleBase controller)
    {
        // Pairs each graphic wheel with the wheel collider whose wheelTransform is that same
        // Transform.
        foreach (var wheel in wheels)
        foreach (var wheelState in controller.wheelState)
            if (wheelState.wheelCol.wheelTransform == wheel.graphicWheel) wheel.physicWheel = wheelState.wheelCol;
    }

    private void AlternativeFillPhysicsWheels(VehiclePhysics.VehicleBase controller)
    {
        // If any wheel stayed unbound, every wheel is rebound by position, so wheels[i] gets
        // wheelState[i]; wheelState must then have at least wheels.Count entries.
        if (wheels.Any(w => w.physicWheel == null))
            for (var i = 0; i < wheels.Count; i++)
                wheels[i].physicWheel = controller.wheelState[i].wheelCol;
    }

    protected override void NetUpdate()
    {
        if (!initialized) return;

        SendWheels(Time.timeSinceLevelLoad);
    }
    
    protected virtual void SendWheels(float timeStamp)
    {
        for (var i = 0; i < wheels.Count; i++)
        {
            var wheel = wheels[i].physicWheel;
            CmdSendWheel(i, wheel.angularPosition, wheel.angularVelocity, wheel.steerAngle);
        }

        // Sent after all wheel commands so that receivers snapshot a complete set under one
        // timestamp.
        CmdFinishStream(timeStamp);
    }
    [Command(channel = 4)]
    protected void CmdSendWheel(int i, float angularPosition, float angularVelocity, float steerAngle)
    {
        RpcReceiveWheel(i, angularPosition, angularVelocity, steerAngle);
    }

    [ClientRpc(channel = 4)]
    private void RpcReceiveWheel(int i, float angularPosition, float angularVelocity, float steerAngle)
    {
        // Values are stored only once newPackage has been set, and only on clients without
        // authority.
        if (!CanStartInterpolation() || hasAuthority || tempPackages.Count <= i) return;

        tempPackages[i] = new WheelPackage(i, angularPosition, angularVelocity, steerAngle);
    }

    [Command(channel = 4)]
    protected void CmdFinishStream(float timeStamp)
    {
        RpcFinishStream(timeStamp);
    }

    [ClientRpc(channel = 4)]
    private void RpcFinishStream(float timeStamp)
    {
        if (hasAuthority) return;
        
        // The first closing RPC on a remote client only sets newPackage; it opens the gate for the
        // wheel data that follows.
        if (!CanStartInterpolation())
        {
            newPackage = true;
            return;
        }
        
        var package = new InterpolationPackage();
        package.timeStamp = timeStamp;
        package.packages = new List<WheelPackage>(tempPackages);
        
        timeLine.Push(package);
        StartInterpolation();
    }
    
    private bool CanStartInterpolation()
    {
        return (initialized || !hasAuthority) && newPackage;
    }

    private void FixedUpdate()
    {
        if (hasAuthority) return;

        // SyncTime is the interpolation clock, and deltaSyncTime is the time elapsed since the
        // current fromPackage became active.
        SyncTime += Time.deltaTime;
        deltaSyncTime += Time.deltaTime;

        Interpolate();
    }

    private void StartInterpolation()
    {
        if (interpolating) return;
        // Needs two snapshots; until then, pushes only accumulate.
        if (timeLine.Count < 2) return;

        toPackage = timeLine.Pop();
        fromPackage = timeLine.Pop();
        // Starts the clock delay seconds before fromPackage, so right after a start the offset t
        // handed to SetWheelTransform is about -0.33.
        SyncTime = fromPackage.timeStamp - delay;
        deltaSyncTime = 0f;

        interpolating = true;
    }

    private void ChangePackage()
    {
        // A positive value means the clock has passed toPackage by that many seconds.
        var deltaDeltaTime = SyncTime - toPackage.timeStamp;

        if (deltaDeltaTime > 0 && timeLine.IsEmpty())
        {
            interpolating = false;
            return;
        }

        // Advances only if the top snapshot carries a timestamp different from toPackage's.
        if (deltaDeltaTime > 0 && Math.Abs(timeLine.Peek().timeStamp - toPackage.timeStamp) > 0)
        {
            // Carries the overshoot into the new segment; for example, SyncTime 10.25 against
            // toPackage 10.2 starts the next segment at 0.05.
            deltaSyncTime = deltaDeltaTime;

            fromPackage = toPackage;
            toPackage = timeLine.Pop();

            // If the new segment spans more than MaxDelay (0.5 s), the next stacked snapshot
            // becomes fromPackage instead and the clock is re-anchored delay seconds before it.
            if (toPackage.timeStamp - fromPackage.timeStamp > MaxDelay && timeLine.Count > 0)
            {
                fromPackage = timeLine.Pop();
                SyncTime = fromPackage.timeStamp - delay;
            }

            // Drops all older snapshots, so only pushes made after this point feed the next
            // segment.
            timeLine.Clear();
        }
    }

        private float GetStep()
        {
            var deltaTimeStamp = toPackage.timeStamp - fromPackage.timeStamp;
            // Fraction of the segment covered; with from 10.0, to 10.2 and deltaSyncTime 0.1, it
            // gives 0.5.
            return deltaSyncTime / deltaTimeStamp;
        }

    private void Interpolate()
        {
            if (!interpolating) return;

            ChangePackage();
            var step = GetStep();

            for (var i = 0; i < wheels.Count; i++)
            {
                // Only steering is blended between the two snapshots; spin is projected forward
                // from fromPackage alone.
                var steerAngle = Mathf.Lerp(fromPackage.packages[i].SteerAngle, toPackage.packages[i].SteerAngle, step);

                SetWheelTransform(i, fromPackage.packages[i].AngularPosition, fromPackage.packages[i].AngularVelocity,
                    steerAngle, SyncTime - fromPackage.timeStamp);
            }
        }

        private void SetWheelTransform(int index, float angPos, float angSpeed, float steerAngle, float t)
        {
            // Projects the angle in radians from the snapshot: angPos 1, angSpeed 10 and t 0.5
            // give 6, which stays 6 after % 2π and is about 343.8 degrees. C# % keeps the sign, so
            // a negative t can yield a negative angle.
            float currentRotation = (angPos + angSpeed * t) % pi2;
            currentRotation *= Mathf.Rad2Deg;
            // Spin goes on the local X axis and steering on Y.
            wheels[index].graphicWheel.localRotation =
                Quaternion.Euler(currentRotation, steerAngle, 0);
        }

        protected override bool ShouldAddBehaviour()
        {
            // Applies to wheeled vehicles that carry no motorbike wheel descriptor.
            return ObjectUtil.IsNotNull(GetComponent<WheelsDescriptor>()) &&
                   ObjectUtil.IsNull(GetComponent<MotorbikeWheelDescriptor>());
        }

        protected override void AddBehaviourToGameObject()
        {
            var wheelsDescriptor = GetComponent<WheelsDescriptor>();
            if (ObjectUtil.IsNull(wheelsDescriptor)) return;

            // Per axle the order left, right, unique sets the wheel indices, and each wheel object
            // is registered as a net child.
            foreach (var axle in wheelsDescriptor.axles)
            {
                if (axle.leftWheel.wheel != null)
                {
                    wheels.Add(new GraphicWheelWithPhysics(axle.leftWheel.wheel.transform));
                    NetGameObjectUtils.AddNetChild(gameObject, axle.leftWheel.wheel.gameObject, false);
                }

                if (axle.rightWheel.wheel != null)
                {
                    wheels.Add(new GraphicWheelWithPhysics(axle.rightWheel.wheel.transform));
                    NetGameObjectUtils.AddNetChild(gameObject, axle.rightWheel.wheel.gameObject, false);
                }

                if (axle.uniqueWheel.wheel != null)
                {
                    wheels.Add(new GraphicWheelWithPhysics(axle.uniqueWheel.wheel.transform));
                    NetGameObjectUtils.AddNetChild(gameObject, axle.uniqueWheel.wheel.gameObject, false);
                }
            }
        }

        protected override void DefaultConfiguration()
        {
            sendRate = 6;
        }

        [Serializable]
        public class GraphicWheelWithPhysics
        {
            public Transform graphicWheel;
            public VehiclePhysics.VPWheelCollider physicWheel;

            public GraphicWheelWithPhysics(Transform graphicWheel)
            {
                this.graphicWheel = graphicWheel;
            }
        }

        [Serializable]
        private struct WheelPackage
        {
            [SerializeField] public int Index { get; set; }
            public float AngularPosition { get; set; }
            public float AngularVelocity { get; set; }
            public float SteerAngle { get; set; }

            public WheelPackage(int index, float angularPosition, float angularVelocity, float steerAngle)
            {
                this = default;
                Index = index;
                AngularPosition = angularPosition;
                AngularVelocity = angularVelocity;
                SteerAngle = steerAngle;
            }
        }
        
        private class InterpolationPackage
        {
            public float timeStamp;
            public List<WheelPackage> packages = new List<WheelPackage>();
        }
}
