/*
 * Mirrors the wheel spin and steering of a vehicle from the authority to every other client and
 * replays them on graphic wheel transforms. Once the vehicle is ready, the authority reads each
 * wheel's angular and steer constraint on every net update, sends one command per wheel and then a
 * finish command carrying a timestamp, and the server relays both as client RPCs. Receivers
 * collect the per-wheel values into a scratch list, snapshot it when the finish call arrives and
 * push it onto a stack. FixedUpdate then advances a local clock and blends two snapshots onto the
 * wheels' local rotations, running behind the sender by a fixed delay.
 */
using System;
using System.Collections.Generic;
using AGXUnity;
using JetBrains.Annotations;
using ModestTree;
using TellaDor.Components;
using UnityEngine;
using UnityEngine.Networking;
using VehicleDynamics;
using VehicleDynamics.AGX;
using VehicleDynamics.ComponentBasedModel;
using VehicleDynamics.Components;
using VehicleDynamics.Descriptors.Algoryx;
using VehicleDynamics.Input;
using Zenject;

public class AGXWheelSync : NetAuthorityBehaviour
{
    [Zenject.Inject]
    private VehicleDynamics.IVehicleService vehicleService;
    
    /// <summary>
    /// Links one rendered wheel to the physics constraints read for it; the constraints stay null
    /// until OnReady fills them, and wheels without an angular constraint are skipped when sending.
    /// </summary>
    [Serializable]
    public class AGXWheelGraphicsPair
    {
        public Transform GraphicWheel;
        public Constraint AngSpeedConstraint;
        public Constraint SteerConstraint;

        public AGXWheelGraphicsPair(Transform graphicWheel)
        {
            GraphicWheel = graphicWheel;
        }
    }

    /// <summary>
    /// Per-wheel values as received: angular position in radians and steer angle already converted
    /// to degrees; angular velocity is always 0 here.
    /// </summary>
    [Serializable]
    struct WheelPackage
    {
        [SerializeField] public int Index { get; set; }
        public float AngularPosition { get; set; }
        public float AngularVelocity { get; set; }
        public float SteerAngle { get; set; }

        public WheelPackage(int index, float angularPosition, float angularVelocity, float steerAngle)
        {
            // Assigning default first gives every field a value before the auto-property setters
            // run, which a struct constructor requires.
            this = default(WheelPackage);
            Index = index;
            AngularPosition = angularPosition;
            AngularVelocity = angularVelocity;
            SteerAngle = steerAngle;
        }
    }

    /// <summary>
    /// One snapshot: the sender's timestamp plus a copy of every wheel's values at that moment.
    /// </summary>
    class InterpolationPackage
    {
        public float timeStamp;
        public List<WheelPackage> packages = new List<WheelPackage>();
    }

    public List<AGXWheelGraphicsPair> wheels = new List<AGXWheelGraphicsPair>();
    /// <summary>
    /// One slot per wheel, sized in NetStart and overwritten by incoming wheel RPCs until a finish
    /// call copies it.
    /// </summary>
    List<WheelPackage> _tempPackages = new List<WheelPackage>();
    /// <summary>
    /// The newest snapshot sits on top, so popping yields the most recent first; ChangePackage
    /// clears the stack after each advance, so it only holds snapshots not yet consumed.
    /// </summary>
    Stack<InterpolationPackage> _timeLine = new Stack<InterpolationPackage>();
    InterpolationPackage _fromPackage;
    InterpolationPackage _toPackage;

    /// <summary>
    /// _isInitialized gates sending, _newPackage arms reception after the first finish call, and
    /// _interpolating is true while a start/target pair is being played.
    /// </summary>
    private bool _isInitialized;
    bool _newPackage;
    bool _interpolating;

    /// <summary>
    /// If the gap from the finished target to the newest snapshot exceeds this, ChangePackage
    /// starts from the second-newest snapshot instead.
    /// </summary>
    const float MaxDelay = 0.5f;
    
    /// <summary>
    /// The local clock is started this many seconds before the start snapshot's timestamp.
    /// </summary>
    private float _delay = 0.33f;
    private float _deltaSyncTime;
    private float _syncTime;

    const float pi2 = (float) (Math.PI * 2f);

    /// <summary>
    /// The component is only added to objects carrying an AGXFrontForkPartsDescriptor, whose wheel
    /// transforms become the graphic pairs.
    /// </summary>
    protected override bool ShouldAddBehaviour() {
        return ObjectUtil.IsNotNull(GetComponent<AGXFrontForkPartsDescriptor>());
    }

    protected override void AddBehaviourToGameObject() {
        var vehicle = GetComponent<AGXFrontForkPartsDescriptor>();
        // Each wheel transform is also registered as a network child of this object, and its list
        // position becomes the wheel index used in every RPC.
        foreach (var transform in vehicle.Wheels) {
            wheels.Add(new AGXWheelGraphicsPair(transform));
            NetGameObjectUtils.AddNetChild(this.gameObject, transform.gameObject, false);
        }
    }

    protected override void DefaultConfiguration() {
        this.sendRate = 6;
    }

    protected override void NetStart() {
        // One default slot per wheel lets RpcReceiveWheel assign by index.
        for (int i = 0; i < wheels.Count; i++) {
            _tempPackages.Add(new WheelPackage());
        }

        // Without an injected vehicle service sending starts at once; the constraints stay null,
        // so SendWheels only sends the finish call.
        if (ObjectUtil.IsNull(vehicleService)) {
            _isInitialized = true;
            return;
        }

        // Otherwise sending waits until OnReady has wired the constraints.
        vehicleService.SubscribeVehicleReady(OnReady);
    }

    /// <summary>
    /// Time.timeSinceLevelLoad is the sender's clock; receivers only compare timestamps with each
    /// other and with a clock seeded from them, so the two machines' clocks need not agree.
    /// </summary>
    protected override void NetUpdate() {
        if(_isInitialized)
            SendWheels(Time.timeSinceLevelLoad);
    }

    void FixedUpdate()
    {
        // Only non-authority copies play back; inside FixedUpdate, Time.deltaTime returns the
        // fixed step, so both counters advance by it each physics tick.
        if (hasAuthority) return;
        _syncTime += Time.deltaTime;
        _deltaSyncTime += Time.deltaTime;
        Interpolate();
    }

    /// <summary>
    /// Finds the vehicle above this object; if none is found it returns with _isInitialized still
    /// false, so nothing is ever sent.
    /// </summary>
    private void OnReady()
    {
        var selectedVehicle = GetComponentInParent<ConfigurableVehicle>();
        
        if(ObjectUtil.IsNull(selectedVehicle)) return;
        SteerAxleAGX steerAxleAGX = selectedVehicle.GetInteriorComponent<SteerAxleAGX>();
        PowerTrainAGX powerTrainAGX = selectedVehicle.GetInteriorComponent<PowerTrainAGX>();
        BrakeSystemAGX brakeSystemAGX = selectedVehicle.GetInteriorComponent<BrakeSystemAGX>();
        // The direct cast throws if the vehicle's IWheels component is not a BasicWheelsAGX.
        BasicWheelsAGX wheelsAGX = (BasicWheelsAGX)selectedVehicle.GetInteriorComponent<IWheels>();
            
        Assert.IsNotNull(wheelsAGX);
        if(wheelsAGX != null)
            MainFillPhysicsWheels(wheelsAGX.WheelsAgx);

        _isInitialized = true;
    }
    
    #region Setup

    /// <summary>
    /// Flattens the physics wheels axle by axle, wheel by wheel, and pairs them with graphic wheels
    /// by position, so both lists must follow the same order and wheels must have at least as many
    /// entries as there are physics wheels.
    /// </summary>
    void MainFillPhysicsWheels(WheelsAGX phyWheels) {
        List<WheelsAGX.WheelAGXComponents> phyWheelList = new List<WheelsAGX.WheelAGXComponents>();
        for (int j = 0; j < phyWheels.Axles.Count; j++)
            for (int k = 0; k < phyWheels.Axles[j].Wheels.Count; k++)
                phyWheelList.Add(phyWheels.Axles[j].Wheels[k]);

        if (phyWheelList.Count > 0) {
            for (int i = 0; i < phyWheelList.Count; i++) {
                wheels[i].SteerConstraint = phyWheelList[i].SteerConstraint;
                wheels[i].AngSpeedConstraint = phyWheelList[i].AngularConstraint;
            }
        }

        phyWheelList.Clear();
        phyWheelList = null;
    }
    #endregion

    
    #region Server

    /// <summary>
    /// Angles are read in radians; steer is converted to degrees here while angular position goes
    /// out in radians and is converted on playback, and a missing steer constraint sends 0. The
    /// finish call follows all wheel calls because receivers snapshot whatever values they hold
    /// when it arrives.
    /// </summary>
    protected virtual void SendWheels(float timeStamp) {
        for (int i = 0; i < wheels.Count; i++) {
            if (wheels[i].AngSpeedConstraint == null) continue;
            wheels[i].AngSpeedConstraint.GetCurrentSpeed();
            float angularPosition = wheels[i].AngSpeedConstraint.GetCurrentAngle();
            var wheelSteer = wheels[i].SteerConstraint != null
                ? wheels[i].SteerConstraint.GetCurrentAngle()
                : 0;
            float steerAngle = wheelSteer * Mathf.Rad2Deg;
            CmdSendWheel(i, angularPosition, steerAngle);
        }

        CmdFinishStream(timeStamp);
    }

    /// <summary>
    /// Runs on the server and forwards each call to every client on channel 4.
    /// </summary>
    [Command(channel = 4)]
    protected void CmdSendWheel(int i, float angularPosition, float steerAngle) {
        RpcReceiveWheel(i, angularPosition, steerAngle);
    }

    /// <summary>
    /// Ignored on the authority and until the first finish call has armed _newPackage.
    /// </summary>
    [ClientRpc(channel = 4)]
    void RpcReceiveWheel(int i, float angularPosition, float steerAngle) {
        //Authoritative package
        if (!CanStartInterpolation() || hasAuthority
            || _tempPackages.Count < i) {
            return;
        }

        _tempPackages[i] = new WheelPackage(i, angularPosition,
            0,
            steerAngle);
    }

    [Command(channel = 4)]
    protected void CmdFinishStream(float timeStamp) {
        RpcFinishStream(timeStamp);
    }

    /// <summary>
    /// The first finish call reaching a client only sets _newPackage and stores nothing; later
    /// calls copy the scratch list into a new snapshot, so subsequent wheel RPCs cannot alter it,
    /// then try to start playback.
    /// </summary>
    [ClientRpc(channel = 4)]
    void RpcFinishStream(float timeStamp) {
        //Authoritative package
        if(hasAuthority)
            return;
        if (!CanStartInterpolation()) {
            _newPackage = true;
            return;
        }


        InterpolationPackage tempPackage = new InterpolationPackage();
        tempPackage.timeStamp = timeStamp;
        tempPackage.packages = new List<WheelPackage>(_tempPackages);
        _timeLine.Push(tempPackage);
        StartInterpolation();
    }

    #endregion


    #region Interpolation

    /// <summary>
    /// For non-authority copies this reduces to _newPackage, which is set once and never cleared
    /// here.
    /// </summary>
    bool CanStartInterpolation() {
        return (_isInitialized || !hasAuthority) && _newPackage;
    }

    /// <summary>
    /// Needs two snapshots: the newest becomes the target and the one below it the start; the clock
    /// is placed _delay before the start's timestamp while the step counter begins at 0.
    /// </summary>
    private void StartInterpolation() {
        if (_interpolating) return;
        if (_timeLine.Count < 2) return;
        _toPackage = _timeLine.Pop();
        _fromPackage = _timeLine.Pop();
        _syncTime = _fromPackage.timeStamp - _delay;
        _deltaSyncTime = 0;
        _interpolating = true;
    }

    /// <summary>
    /// overTime is how far the clock has run past the target. Once positive, playback stops if
    /// nothing is waiting; otherwise the target becomes the start and the newest snapshot the new
    /// target, carrying the overrun into _deltaSyncTime. Example: target 10.0, clock 10.05, newest
    /// 10.17 gives start 10.0, target 10.17 and step 0.05 / 0.17 ≈ 0.29. A newest snapshot whose
    /// timestamp equals the target is not taken, which keeps GetStep's divisor non-zero.
    /// </summary>
    void ChangePackage()
    {
        float overTime = _syncTime - _toPackage.timeStamp;

        if (overTime > 0 && _timeLine.IsEmpty()) {
            _interpolating = false;
            return;
        }

        if (overTime > 0 && Math.Abs(_timeLine.Peek().timeStamp - _toPackage.timeStamp) > 0) {
            _deltaSyncTime = overTime;

            _fromPackage = _toPackage;
            _toPackage = _timeLine.Pop();

            if (_toPackage.timeStamp - _fromPackage.timeStamp > MaxDelay && !_timeLine.IsEmpty()) {
                _fromPackage = _timeLine.Pop();
                _syncTime = _fromPackage.timeStamp - _delay;
            }

            // Older snapshots still on the stack are dropped, so each advance jumps to whatever
            // arrived most recently.
            _timeLine.Clear();
        }
    }

    /// <summary>
    /// After StartInterpolation the counter starts at 0 while the clock sits _delay before the
    /// start, so for that first pair the fraction reaches 1 about _delay seconds before
    /// ChangePackage advances; Mathf.Lerp clamps values above 1, so the wheel holds the target
    /// meanwhile. After an advance both count from the new start, so 1 coincides with the next
    /// advance.
    /// </summary>
    float GetStep()
    {
        float diffTime = _toPackage.timeStamp - _fromPackage.timeStamp;
        return _deltaSyncTime / diffTime;
    }

    void Interpolate()
    {
        if (!_interpolating) {
            return;
        }

        // ChangePackage runs first so the pair used below is already advanced; if it stops
        // playback, this tick still applies the current pair.
        ChangePackage();
        float step = GetStep();

        // Snapshots are indexed by wheel position, so each must hold at least wheels.Count
        // entries, which holds when _tempPackages was sized from this same list.
        for (int i = 0; i < wheels.Count; i++) {
            float steerAngleStep = Mathf.Lerp(_fromPackage.packages[i].SteerAngle,
                _toPackage.packages[i].SteerAngle,
                step);

            float angPositionStep = Mathf.Lerp(_fromPackage.packages[i].AngularPosition,
                _toPackage.packages[i].AngularPosition,
                step);

            SetWheelTransform(i, angPositionStep, steerAngleStep, _syncTime - _fromPackage.timeStamp);
        }
    }

    /// <summary>
    /// Angular position becomes the X rotation in degrees and steer, already in degrees, the Y
    /// rotation; the result replaces the wheel's local rotation outright.
    /// </summary>
    void SetWheelTransform(int index, float angPos, float steerAngle, float t) {
        // Rotation in angax is clockwise (positive to the right, mantaining left hand notation)
        // Rotation in Unity3D is counterclockwise
        float step = angPos * Mathf.Rad2Deg; //Radian to degree

        wheels[index].GraphicWheel.localRotation = Quaternion.Euler(step, steerAngle, 0f);
    }
    
    #endregion
}
