/*
 * Drives a forklift mast in an AGX simulation: lift, tilt, side shift and an optional forward
 * shift. Each axis is a constraint whose target-speed controller moves it and whose lock
 * controller holds it. Init gathers the constraints, controllers and bodies, and caches the limits
 * and the empty fork mass. InjectDependencies supplies the power train that OnUpdate checks on
 * every frame. Each update either locks the mast or turns the normalized commands into speeds and
 * RPM-scaled force limits, then sets every column arm's length to the lift position.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using VehicleDynamics.Input;
using AGXUnity;
using agxCollide;
using System.Text;
using VehicleDynamics.ComponentBasedModel;

namespace VehicleDynamics.AGX
{
    public class LiftAGX : BaseVehicleComponent, ILifterAGX, ILifter
    {
        public Constraint lifter; // Constraint for translational movement
        public Constraint angleLifter; // Constraint for tilting movement
        /// <summary>
        /// Side-shift constraint. Init reads its controllers and its reference body, so it must be
        /// assigned.
        /// </summary>
        public Constraint sideLifter;
        /// <summary>
        /// Optional forward-shift constraint. When it is null, every shift method does nothing.
        /// </summary>
        public Constraint shifter;

        /// <summary>
        /// Upper force limit for raising, scaled each update by RPM/maxRPM into
        /// currentMaxForcePerRPM. It is also the unscaled upper limit used when lowering or locking
        /// the lift.
        /// </summary>
        public float maxForce = 30000f; // in Newtons
        /// <summary>
        /// Tilt torque limit, copied unscaled into currentMaxTorquePerRPM.
        /// </summary>
        public float maxTorque = 12000f;
        [Header("Configuration")]
        public float speedLift = 0.3f; // In meters/second
        public float speedSideLift = 0.2f;
        public float speedShift = 0.2f;
        /// <summary>
        /// Ceiling for the RPM-boosted raise speed.
        /// </summary>
        public float maxSpeedLift = 0.6f; // In meters/second
        /// <summary>
        /// Fixed tilt rate. Only the sign of the tilt command is used.
        /// </summary>
        public float angleSpeedLift = 0.1f;
        /// <summary>
        /// A side command whose magnitude does not exceed this value locks the side shift. With 0,
        /// any nonzero command moves it.
        /// </summary>
        public float sideDeadZone = 0.0f;
        private float speedLiftAux; //speed of the lift transition on its own, taking into account to many factors, including engine level.
        public float speedLiftDamping;
        /// <summary>
        /// Speed the lift controller held at the start of the latest setLifterSpeed, shown by
        /// ToString.
        /// </summary>
        public float currentLiftTargetSpeed = 0.0f;

        private Constraint cons_lift;
        private Constraint cons_column;
        private Constraint cons_side;
        private Constraint cons_shift;

        /// <summary>
        /// Init fetches these controllers from the same GameObject as each constraint.
        /// </summary>
        private TargetSpeedController liftSpeedController;
        private TargetSpeedController columnAngleSpeedController;
        private TargetSpeedController sideSpeedController;
        private TargetSpeedController shiftSpeedController;

        private LockController liftLockController;
        private LockController columnAngleLockController;
        private LockController sideLockController;
        private LockController shiftLockController;

        private RangeController angleRangeTiltController;
        
        private float _initialTiltAngle;
        
        /// <summary>
        /// Empty mass summed in Init from the fork body, the mast body and the ignore list.
        /// MassLoaded subtracts it from the measured mass.
        /// </summary>
        private double _initialForkMass;
        private agx.Prismatic _prismaticLift;
        private agx.Prismatic _prismaticSideShift;
        private agx.Prismatic _prismaticShift;
        private RigidBody _forkRigidbody;
        
        private agx.Vec3 _cachedForceVector;
        private agx.Vec3 _cachedTorqueVector;
        private bool _firstTime;
        /// <summary>
        /// Range controller on the lift constraint. Its Range.Max scales NormalizedLiftValue.
        /// </summary>
        private RangeController _liftRangeController;
        private PowerTrainAGX _powerTrainAGX;
        private IIgnitionController _ignitionController;
        /// <summary>
        /// Hold-and-sample filter applied to the measured mass before MassLoaded uses it.
        /// </summary>
        private LiftAGX.BasicStepValueController _smoothing;
        private bool _init;


        /// <summary>
        /// The masses of these bodies are added to the empty mass, so carrying them does not count
        /// as load.
        /// </summary>
        [Tooltip("Rigidbodies to exclude from mass calculation")]
        public List<RigidBody> agxRigidBodyMassIgnoreList;
        /// <summary>
        /// Engine-scaled limits recomputed on every controlled update. Raising is refused unless
        /// this force exceeds 1.2 times both the measured lift force and the lock force.
        /// </summary>
        public float currentMaxForcePerRPM;
        public float currentMaxTorquePerRPM;

        /// <summary>
        /// Loads measured in the latest setLifterSpeed and SetColumnSpeed.
        /// </summary>
        public float currentLiftForce;
        public float currentLockForce;
        public float currentColumnTorque;


        /// <summary>
        /// Sample period of the mass filter, counted in passes of more than one second. Only Init
        /// reads it; use SetMassSteps to change it afterwards.
        /// </summary>
        [Range(1f, 10f), SerializeField]
        public Int32 Steps = 2;

        /// <summary>
        /// Only Init reads this; use SetMassEnable to switch the filter afterwards.
        /// </summary>
        [Header("Mass Calculation Filter")]
        public bool EnableMassFilter;



        //Aray of the Extensible arms
        private List<ExtensibleArm> columnArms = new List<ExtensibleArm>();

        /// <summary>
        /// Optional. Init collects every ExtensibleArm component on this object, and OnUpdate sets
        /// each arm's length to LiftValue.
        /// </summary>
        [Header("Column Configuration")]
        [Tooltip("This object contains the extensible arms that move the physical and visual pieces of the column")]
        public GameObject columnArmsHolder;

        // Service getters
        public float NormalizedLifterSpeedCmd { get; set; }
        /// <summary>
        /// The sign of each command picks the direction. Lift and shift speeds scale with the
        /// command's magnitude, while tilt and side use only the sign (side after sideDeadZone).
        /// </summary>
        public float NormalizedTiltSpeedCmd { get; set; }
        public float NormalizedSideSpeedCmd { get; set; }
        public float NormalizedShiftSpeedCmd { get; set; }
        /// <summary>
        /// Multiplies every commanded speed. Init sets it to 1, and a value of 0 stops all motion
        /// and makes IsMoving and IsLifting false.
        /// </summary>
        public float HydraulicEffectiveness { get; set; }

        public float NormalizedLiftValue
        {
            // Example: a lift of 1.2 with Range.Max 3 gives 0.4. Values outside 0 to Range.Max
            // clamp to 0 or 1.
            get { return Mathf.Clamp01(LiftValue / _liftRangeController.Range.Max); }
        }
        public float LiftValue
        {
            // For a prismatic joint, getAngle is the slide position along its axis. The value is
            // rounded to two decimals, and is 0 before Init.
            get { return cons_lift != null ? (float)Math.Round(_prismaticLift.getAngle(), 2) : 0; }
        }

        public float SideShiftValue
        {
            get { return cons_side != null ? (float)Math.Round(_prismaticSideShift.getAngle(), 2) : 0; }
        }
        public float TiltValue
        {
            // Converts the hinge angle from radians to degrees, the same unit SaveRanges uses for
            // the tilt limits.
            get { return cons_column != null ? (float)Math.Round(agx.agxSWIG.radiansToDegrees(_hingeTilt.getAngle()), 2) : 0; }
        }

        public float ForwardShiftValue
        {
            get { return 0; }
        }

        public float NormalizedLiftSpeed
        {
            // Ratio of the current speed to the base speed, so an RPM-boosted raise can exceed 1
            // (e.g. 0.6 / 0.3 = 2).
            get { return cons_lift != null ? cons_lift.GetCurrentSpeed(Constraint.ControllerType.Primary) / speedLift : 0; }
        }

        public float MassLoaded // In Kg
        {
            get
            {
                if (cons_lift != null)
                {
                    // Example: a filtered mass of 2000 kg with an empty mass of 1500 kg gives 500,
                    // and a reading below the empty mass clamps to 0. Each read also advances the
                    // mass filter.
                    return Mathf.Clamp(Mathf.Round((float)(CalculateTotalMass() - _initialForkMass)), 0, 
                                                                                                float.MaxValue);
                }
                else
                {
                    return 0;
                }
            }
        }

        public bool IsTouchingGround { get; private set; } = false;
        public bool IsMoving
        {
            get
            {
                // True only while a lift, tilt or side command is given, the engine is working and
                // the hydraulics are effective.
                return (NormalizedLifterSpeedCmd != 0 || NormalizedTiltSpeedCmd != 0 ||
                    NormalizedSideSpeedCmd != 0) && _powerTrainAGX.IsWorking() && HydraulicEffectiveness != 0;
            }
        }

        public bool IsLifting
        {
            get { return NormalizedLifterSpeedCmd != 0 && _powerTrainAGX.IsWorking() && HydraulicEffectiveness != 0; }
        }

        public bool IsLiftActive
        {
            // Example: with a lift range of 0 to 3, this is true for lifts between 0.03 and 2.99,
            // so lift sounds stop just before either end stop.
            get { return LiftValue > _prismaticRangeLower + LowerRangeThreshold && LiftValue < _prismaticRangeUpper -
                                                                        UpperRangeThreshold && _powerTrainAGX.IsWorking(); }
        }

        /// <summary>
        /// Margins inside the lift limits that IsLiftActive uses.
        /// </summary>
        [Header("Thresholds to tweak lifter sounds")] 
        [SerializeField]
        private float LowerRangeThreshold = 0.03f;

        [SerializeField]
        private float UpperRangeThreshold = 0.01f;
        
        public bool IsSideActive
        {
            // Same pattern as IsLiftActive with a fixed 0.01 margin. For IsTiltActive the margin
            // is in degrees.
            get { return SideShiftValue > _prismaticSideShiftLower + 0.01 && SideShiftValue < _prismaticSideShiftUpper - 0.01f && _powerTrainAGX.IsWorking(); }
        }

        public bool IsTiltActive
        {
            get { return TiltValue > _hingeTiltRangeLower + 0.01 && TiltValue < _hingeTiltRangeUpper - 0.01f && _powerTrainAGX.IsWorking(); }
        }

        public bool IsShiftActive
        {
            get { return false; }
        }
        /// <summary>
        /// Converts the vertical part of the lift constraint's last force into kilograms by
        /// dividing by gravity, e.g. 19620 N / 9.81 = 2000 kg. If no force is reported, the raw
        /// mass is 0.
        /// </summary>
        private double CalculateTotalMass()
        {
            //Reset vectors
            _cachedForceVector.set(0f, 0f, 0f);
            _cachedTorqueVector.set(0f, 0f, 0f);

            double mass = 0;
            if (_prismaticLift.getLastForce(0u, ref _cachedForceVector, ref _cachedTorqueVector))
            {
                mass = _cachedForceVector.y / agx.agxSWIG.GRAVITY_ACCELERATION;
            }
            // With the filter enabled, this returns the held sample, which stays 0 until the first
            // sample period ends.
            mass = _smoothing.Smooth((float)mass);
            return mass;
        }

        /// <summary>
        /// Requires lifter, angleLifter and sideLifter to be assigned. angleLifter must be a hinge,
        /// because TiltValue and SaveRanges use it as one.
        /// </summary>
        public override void Init()
        {
            cons_lift = lifter.GetComponent<Constraint>();
            // Turning on force computation lets getLastForce report the lift load used for the
            // mass and force checks.
            cons_lift.Native.setEnableComputeForces(true);

            cons_column = angleLifter.GetComponent<Constraint>();
            cons_column.Native.setEnableComputeForces(true);

            cons_side = sideLifter.GetComponent<Constraint>();

            _liftRangeController = cons_lift.GetComponent<RangeController>();

            



            columnAngleSpeedController = cons_column.GetComponent<TargetSpeedController>();
            // The tilt controller starts locked at zero speed, so the column holds until a tilt
            // command arrives.
            columnAngleSpeedController.LockAtZeroSpeed = true;

            columnAngleLockController = cons_column.GetComponent<LockController>();

            angleRangeTiltController = cons_column.GetComponent<RangeController>();

            _prismaticLift = cons_lift.Native.asPrismatic();
            // The fork body is the lift constraint's reference object and the mast is the side
            // constraint's. Both masses form the empty mass.
            _forkRigidbody = cons_lift.AttachmentPair.ReferenceObject.GetComponent<RigidBody>();
            
            _mastRigidbody = cons_side.AttachmentPair.ReferenceObject.GetComponent<RigidBody>();

            columnAngleSpeedController.Enable = true;

            liftSpeedController = cons_lift.GetComponent<TargetSpeedController>();
            
            liftLockController = cons_lift.GetComponent<LockController>();
            liftSpeedController.Enable = true;

            sideLockController = cons_side.GetComponent<LockController>();
            sideSpeedController = cons_side.GetComponent<TargetSpeedController>();
            _prismaticSideShift = cons_side.Native.asPrismatic();
            _prismaticSideShift.setEnableComputeForces(true);

            // The as cast yields null when the native constraint is not a hinge.
            _hingeTilt = cons_column.Native as agx.Hinge;

            if (shifter != null)
            {
                cons_shift = shifter.GetComponent<Constraint>();
                _prismaticShift = cons_shift.Native.asPrismatic();
                _prismaticShift.setEnableComputeForces(true);
                shiftLockController = cons_shift.GetComponent<LockController>();
                shiftSpeedController = cons_shift.GetComponent<TargetSpeedController>();
            }

           if(columnArmsHolder != null)
            {
                
                ExtensibleArm[] arrayArms = columnArmsHolder.GetComponents<ExtensibleArm>();
                
                for (int i = 0; i < arrayArms.Length; i++)
                {
                    
                    columnArms.Add(arrayArms[i]);
                }
            }

            // Created before SetMassEnable, which writes to it.
            _smoothing = new BasicStepValueController(0, Steps);
            SetMassEnable(EnableMassFilter);


            //Initial forklift mass, without  any pallet
            _initialForkMass = _forkRigidbody.MassProperties.Mass.UserValue + _mastRigidbody.MassProperties.Mass.UserValue;
            // Adds the ignored bodies to the empty mass. The list must not be null.
            foreach (var rb in agxRigidBodyMassIgnoreList)
            {
                _initialForkMass += rb.MassProperties.Mass.UserValue;
            }
            
            // Limits are read only after every native constraint is resolved.
            SaveRanges();

            HydraulicEffectiveness = 1;

            // Enables the full ToString report.
            _init = true;
        }

        /// <summary>
        /// Supplies the power train that OnUpdate and the state properties use. maxRPM is the
        /// divisor in the RPM force scaling.
        /// </summary>
        public override void InjectDependencies(IContainer container)
        {
            _powerTrainAGX = container.GetVehicleComponent<PowerTrainAGX>();
            _ignitionController = container.GetVehicleComponent<IIgnitionController>();
            maxRPM = _powerTrainAGX.MaxRpm;
        }

        public override void OnUpdate()
        {
            // While trimToZero runs, commands are ignored and the lock controllers drive toward
            // zero.
            if (!_isTrimming)
            {
                // During a spawn the engine check is skipped, so commands are applied even with
                // the engine off. This branch does not lock the shift.
                if (!_powerTrainAGX.IsWorking() && !_IsSpawning)
                {
                    LockElevator();
                    LockColumn();
                    LockSide();
                }
                else
                {
                    // The force limits are computed first because setLifterSpeed, SetSideSpeed and
                    // SetShiftSpeed read them.
                    CalculateMaxForcePerRPM();
                    setLifterSpeed();
                    SetColumnSpeed();
                    SetSideSpeed();
                    SetShiftSpeed();
                }

            }
            //Each col arm will get the same degree of extensions
            foreach (ExtensibleArm arm in columnArms)
            {
               // Runs even while trimming or locked, so the arms follow the lift position on every
               // frame.
               arm.ArmLength = LiftValue;

            }
        }

        public override void OnStartSpawn()
        {
            _IsSpawning = true;
        }

        /// <summary>
        /// Ends the spawn bypass and drives the lift, side and tilt to position 0 for one second.
        /// </summary>
        public override void OnFinishSpawn()
        {
            _IsSpawning = false;
            var trimToZeroCoroutine = trimToZero(1.0f);
            StartCoroutine(trimToZeroCoroutine);
        }

        bool _isTrimming;
        private RigidBody _mastRigidbody;
        bool _IsSpawning;

        /// <summary>
        /// Turns the speed controllers off and hands control to the lock controllers with target 0.
        /// After the wait, the next OnUpdate control pass re-enables speed control.
        /// </summary>
        IEnumerator trimToZero(float _trimTime)
        {
            _isTrimming = true;
            liftSpeedController.Enable = false;
            liftSpeedController.LockAtZeroSpeed = false;
            columnAngleSpeedController.Enable = false;
            columnAngleSpeedController.LockAtZeroSpeed = false;
            sideSpeedController.Enable = false;
            sideSpeedController.LockAtZeroSpeed = false;

            liftLockController.Enable = true;
            sideLockController.Enable = true;
            columnAngleLockController.Enable = true;

            liftLockController.Position = 0;
            sideLockController.Position = 0;
            columnAngleLockController.Position = 0;

            yield return new  WaitForSeconds(_trimTime);

            _isTrimming = false;
        }


        /// <summary>
        /// Example: 1200 RPM with maxRPM 2400 and maxForce 30000 gives 15000 N. Torque is not
        /// scaled by RPM.
        /// </summary>
        private void CalculateMaxForcePerRPM()
        {
            //We cal the max force used by the lifter taking into account the ERPM
            currentMaxForcePerRPM = _powerTrainAGX.Rpm() * maxForce/ maxRPM;
            currentMaxTorquePerRPM = maxTorque;

        }
        private void setLifterSpeed()
        {
            // Records the speed set on the previous pass, before this pass changes it.
            currentLiftTargetSpeed = liftSpeedController.Speed;

            agx.Vec3 lastForce = new agx.Vec3();
            agx.Vec3 lastTorque = new agx.Vec3();
            // The vertical force on the lift constraint and the lock controller force are the
            // loads the engine must beat before raising is allowed.
            cons_lift.Native.getLastForce((uint)0f, ref lastForce, ref lastTorque);
            currentLiftForce = (float)lastForce.y;
            currentLockForce = (float)liftLockController.Native.getCurrentForce();


            /**************This part will calculate the max speed of the fork, by calculatiung how much pressure engine running 
                        will generate in the hydraulic pipes, and adjusting some parameters to make it more fluid, plus
                        apply max speed restrictions
                        *********************************************************************/
            if (NormalizedLifterSpeedCmd > 0)
            {
                // In case the engine does not have power, or the clutch is not engaged, there will be not pressure on the hydraulic system
                if (_powerTrainAGX.ClutchEngaged > 0 || _powerTrainAGX.isEngaged == 0)
                {
                    //We are increasing the speed of the lifter, as we would have while not having an engine.
                    //This can seem a little weird, but among other reasons, it is because we want to get the same experience while hitting the lifter with less engine power
                    //Otherwise, we will notice the power drop more immediately than expected, and feeling the power of the vehicle might not be good compared to
                    //to the real machine behavior
                    speedLiftAux = Mathf.Clamp(speedLift * _powerTrainAGX.Rpm() / _powerTrainAGX.MinRpm, speedLift, maxSpeedLift);


                }
                else
                {

                    // If the power train meets neither condition, the raise speed is the base
                    // speed. In the branch above it grows with RPM, e.g. 0.3 × 1000 / 800 = 0.375,
                    // clamped between speedLift and maxSpeedLift.
                    speedLiftAux = speedLift;

                }

            }
            else
            {
                // Lowering and idle always use the base speed.
                speedLiftAux = speedLift;
            }



            // Raising requires the engine-scaled force to exceed both measured loads by 20%.
            // Example: a 15000 N limit passes a 10000 N load (12000) but not a 13000 N load
            // (15600).
            float maxForceRatio = 1.2f;

            if (NormalizedLifterSpeedCmd > 0)
            {
                //We enable the controller only if the engine exert a force big enough to move the fork and no braking force is applied
                if (currentMaxForcePerRPM > currentLiftForce * maxForceRatio && currentMaxForcePerRPM > currentLockForce * maxForceRatio)
                {
                    liftSpeedController.Enable = true;


                    liftSpeedController.LockAtZeroSpeed = false;
                    liftLockController.Enable = false;
                    // The pushing force is capped at the engine limit, while the lower bound stays
                    // fixed at -4000.
                    liftSpeedController.ForceRange = new RangeReal(-4000, currentMaxForcePerRPM);


                    // Example: 0.375 × 0.5 × 1 = 0.1875.
                    liftSpeedController.Speed = speedLiftAux * NormalizedLifterSpeedCmd * HydraulicEffectiveness;
                }
                else
                {
                    LockElevator();
                }

            }
            else if (NormalizedLifterSpeedCmd < 0)
            {

                //This will enable the system to lower down even if we don't have engine power
                liftLockController.Enable = false;
                // Lowering skips the force check and uses the full maxForce limit.
                liftSpeedController.Enable = true;
                liftSpeedController.LockAtZeroSpeed = false;
                liftSpeedController.ForceRange = new RangeReal(-4000, maxForce);
                // A negative command gives a negative speed at the base rate, e.g. 0.3 × -1 =
                // -0.3.
                liftSpeedController.Speed = speedLiftAux * NormalizedLifterSpeedCmd * HydraulicEffectiveness;
 
            }
            else
            {
                // With no command, the lift holds its current height.
                LockElevator();
            }
        }

        public void SetForkSeparation(int _index)
        {

        }

        /// <summary>
        /// Fixed separation; SetForkSeparation does not change it.
        /// </summary>
        public float GetForkSeparation()
        {
            return 0.45f;
        }

        /// <summary>
        /// Only locks. Passing false leaves the side as it is, and the next SetSideSpeed pass frees
        /// it if a side command is given.
        /// </summary>
        public void SetSideLocked(bool locked)
        {
            if (locked)
            {
                LockSide();
            }
        }

        /// <summary>
        /// Only locks, and false does nothing. Each OnUpdate with a working engine reapplies the
        /// commands, so the lock lasts only while the commands stay zero.
        /// </summary>
        public void LockAnyMovement(bool islocked)
        {
            if (!islocked)
            {
                return;
            }
            LockSide();
            LockColumn();
            LockShift();
            LockElevator();
        }

        // Locks the elevator at its last position
        private void LockElevator()
        {
            // The speed controller and the lock both stay enabled. The lock target is the current
            // position, so the fork holds where it is.
            liftSpeedController.Speed = 0;
            liftSpeedController.LockAtZeroSpeed = true;
            liftSpeedController.ForceRange = new RangeReal(-4000, maxForce);

            liftLockController.Position = (float)cons_lift.GetCurrentAngle(Constraint.ControllerType.Primary);
            liftLockController.ForceRange = new RangeReal(-4000, maxForce);

            liftLockController.Enable = true;
            liftSpeedController.Enable = true;
        }

        // lock the angle of the elevator
        private void LockColumn()
        {
            columnAngleSpeedController.Enable = true;
            columnAngleSpeedController.Speed = 0;
            columnAngleSpeedController.LockAtZeroSpeed = true;
            // A very large force range lets the column hold against any load.
            columnAngleSpeedController.ForceRange = new RangeReal(1000000000);

            columnAngleLockController.Enable = true; //When False, it crashes
            columnAngleLockController.Position = (float)cons_column.GetCurrentAngle(Constraint.ControllerType.Primary);
            columnAngleLockController.ForceRange = new RangeReal(-1000000000, 1000000000);
        }

        private void LockShift()
        {
            if (shifter != null)
            {
                shiftSpeedController.Enable = true;
                shiftSpeedController.Speed = 0;
                shiftSpeedController.LockAtZeroSpeed = true;
                shiftSpeedController.ForceRange = new RangeReal(1000000000);

                shiftLockController.Enable = true;
                shiftLockController.Position = (float)cons_column.GetCurrentAngle(Constraint.ControllerType.Primary);
                shiftLockController.ForceRange = new RangeReal(-1000000000, 1000000000);
            }
        }
        private void LockSide()
        {
            sideSpeedController.Enable = true;
            sideSpeedController.Speed = 0;
            sideSpeedController.LockAtZeroSpeed = true;
            sideSpeedController.ForceRange = new RangeReal(1000000000);

            sideLockController.Enable = true;
            // The lock target is the current side position.
            sideLockController.Position = (float)cons_side.GetCurrentAngle(Constraint.ControllerType.Primary);
            sideLockController.ForceRange = new RangeReal(1000000000);
        }

        private void SetColumnSpeed()
        {
            // Reads the controller force from the last step before the speed is changed.
            currentColumnTorque = (float)columnAngleSpeedController.Native.getCurrentForce();

            if (NormalizedTiltSpeedCmd > 0)
            {
                // Uses the fixed tilt rate and ignores the command's magnitude.
                columnAngleSpeedController.Speed = angleSpeedLift*HydraulicEffectiveness;
                columnAngleSpeedController.Native.setForceRange(new agx.RangeReal(-currentMaxTorquePerRPM, currentMaxTorquePerRPM));
                columnAngleLockController.Enable = false;
                columnAngleSpeedController.LockAtZeroSpeed = false;
            }
            else if (NormalizedTiltSpeedCmd < 0)
            {
                columnAngleSpeedController.Speed = -angleSpeedLift * HydraulicEffectiveness;
                columnAngleSpeedController.LockAtZeroSpeed = false;
                columnAngleSpeedController.Native.setForceRange(new agx.RangeReal(-currentMaxTorquePerRPM, maxTorque));
                columnAngleLockController.Enable = false;
            }
            else
            {
                LockColumn();
            }
        }

        private void SetSideSpeed()
        {
            // Example with sideDeadZone 0.1: a command of 0.05 locks the side, while 0.2 moves it
            // at speedSideLift.
            if (NormalizedSideSpeedCmd > sideDeadZone)
            {
                sideSpeedController.Speed = speedSideLift * HydraulicEffectiveness;
                sideSpeedController.LockAtZeroSpeed = false;
                // The side force limit is scaled by engine RPM, like the lift limit.
                sideSpeedController.Native.setForceRange(new agx.RangeReal(-currentMaxForcePerRPM, currentMaxForcePerRPM));
                sideLockController.Enable = false;
            }
            else if (NormalizedSideSpeedCmd < -sideDeadZone)
            {
                sideSpeedController.Speed = -speedSideLift * HydraulicEffectiveness;
                sideSpeedController.LockAtZeroSpeed = false;
                sideSpeedController.Native.setForceRange(new agx.RangeReal(-currentMaxForcePerRPM, currentMaxForcePerRPM));
                sideLockController.Enable = false;
            }
            else
            {
                LockSide();
            }

            // Updated on every pass, so a later lock holds the current position rather than an old
            // one.
            sideLockController.Position = (float)_prismaticSideShift.getAngle();
        }

        private void SetShiftSpeed()
        {
            if (shifter != null)
            {
                if (NormalizedShiftSpeedCmd != 0)
                {
                    // Shift speed scales with the command's magnitude, unlike tilt and side.
                    shiftSpeedController.Speed = speedShift * NormalizedShiftSpeedCmd * HydraulicEffectiveness;

                    shiftSpeedController.LockAtZeroSpeed = false;
                    shiftSpeedController.Native.setForceRange(new agx.RangeReal(-currentMaxForcePerRPM, currentMaxForcePerRPM));
                    shiftLockController.Enable = false;
                }
                else
                {
                    LockShift();
                }
                // Updated on every pass for the same reason as the side lock target.
                shiftLockController.Position = (float)_prismaticShift.getAngle();
            }
        }





        /// <summary>
        /// Buffer reused by ToString on every call.
        /// </summary>
        StringBuilder _sb = new StringBuilder();



        public override string ToString()
        {

            _sb.Clear();

            // Returns a fixed message before Init, because the report reads controllers that Init
            // sets.
            if (!_init)
            {
                return "Not initialized";
            }



            _sb.Append("-- Lifter Info ---\n");
            _sb.Append(string.Format("Normalized Lift Speed Input: {0:F3}\n", NormalizedLifterSpeedCmd));
            _sb.Append(string.Format("Normalized Tilt Input: {0:F3}\n", NormalizedTiltSpeedCmd));
            _sb.Append(string.Format("Normalized Lift Value: {0:F3}\n", NormalizedLiftValue));
            _sb.Append(string.Format("Hydraulic Effectiveness: {0:F3}\n", HydraulicEffectiveness));

            _sb.Append(" Lift\n");
            _sb.Append(string.Format("    Speed: {0:F3}\n", currentLiftTargetSpeed));
            _sb.Append(string.Format("     Lift: {0:F3}\n", LiftValue));

            _sb.Append(" Side\n");
            _sb.Append(string.Format("    Speed Target: {0:F3}\n", sideSpeedController.Speed));
            _sb.Append(string.Format("    Value: {0:F3}\n", SideShiftValue));

            _sb.Append(" Column Tilt\n");
            _sb.Append(string.Format("    Speed Target: {0:F3}\n", columnAngleSpeedController.Speed));
            _sb.Append(string.Format("     Tilt: {0:F3}\n", TiltValue));
            // Reading MassLoaded here also advances the mass filter.
            _sb.Append(string.Format("Mass Loaded: {0:F3}\n", MassLoaded));


            return _sb.ToString();
        }

        public event ForkCollision OnForkCollision;

        public void SetMassSteps(int liftSteps)
        {
            // Restarts the filter with a held value of 0 and a pass count of 0.
            _smoothing.Set(0, liftSteps);
        }

        public void SetMassEnable(bool liftEnableMassFilter)
        {
            // When disabled, the filter passes the raw mass straight through.
            _smoothing.Enabled = liftEnableMassFilter;
        }
        
        public void NotifyCollision(GameObject collisionSource, GeometryContact geometryContact, Tags[] tags)
        {
            // Relays a contact to OnForkCollision subscribers, and does nothing when there are
            // none.
            OnForkCollision?.Invoke(collisionSource, geometryContact, tags);
        }
        
        
        public event ForkTouchingGround OnForkTouchingGround;
        public event ForkUp OnForkIsNotTouchingGround;
        public event OnPalletLoad OnPalletLoad;
        public event OnPalletUnload OnPalletUnload;


        public void NotifyTouchingGround(GameObject collisionSource)
        {
            // The flag is set before listeners run, so they see the new state.
            IsTouchingGround = true;
            OnForkTouchingGround?.Invoke(collisionSource);
        }

        public void NotifyIsNotTouchingGround()
        {
            IsTouchingGround = false;
            OnForkIsNotTouchingGround?.Invoke();
        }

        /// <summary>
        /// Limits cached by SaveRanges. Lift and side use constraint position units, and tilt uses
        /// degrees to match TiltValue.
        /// </summary>
        private double _prismaticRangeLower;
        private double _prismaticRangeUpper;
        private double _prismaticSideShiftLower;
        private double _prismaticSideShiftUpper;
        private float _hingeTiltRangeLower;
        private float _hingeTiltRangeUpper;
        /// <summary>
        /// Set in InjectDependencies from the power train.
        /// </summary>
        private float maxRPM;
        private float maxPeakForce;
        private agx.Hinge _hingeTilt;

        /// <summary>
        /// Save the ranges belonging to each constrain for later comparison and save initial position of tilt
        /// </summary>
        private void SaveRanges()
        {
            // Reads each constraint's own limits for the Is*Active checks.
            _prismaticRangeLower = _prismaticLift.getRange1D().getRange().lower();
            _prismaticRangeUpper = _prismaticLift.getRange1D().getRange().upper();
            _prismaticSideShiftLower = _prismaticSideShift.getRange1D().getRange().lower();
            _prismaticSideShiftUpper = _prismaticSideShift.getRange1D().getRange().upper();
            // Converted from radians to degrees to match TiltValue.
            _hingeTiltRangeLower = (float)agx.agxSWIG.radiansToDegrees(_hingeTilt.getRange1D().getRange().lower());
            _hingeTiltRangeUpper = (float)agx.agxSWIG.radiansToDegrees(_hingeTilt.getRange1D().getRange().upper());
        }



        public void NotifyIsPalletLoaded(GameObject loadedPallet)
        {
            // Relays pallet load events to subscribers without changing any state here.
            OnPalletLoad?.Invoke(loadedPallet);
        }

        public void NotifyIsPalletUnloaded(GameObject unloadedPallet)
        {
            OnPalletUnload?.Invoke(unloadedPallet);
        }


        /// <summary>
        /// Hold-and-sample filter: returns the last sampled value and takes a new sample only after
        /// StepsInSeconds passes, each pass needing more than one second since the previous one.
        /// </summary>
        private class BasicStepValueController
        {

            public BasicStepValueController (float initialValue, int steps)
            {

                Set(initialValue, steps);

            }

            /// <summary>
            /// Resets the held value and the counters. Both the constructor and SetMassSteps call
            /// it.
            /// </summary>
            public void Set(float initialValue, int steps)
            {
                _initialValue = initialValue;
                StepsInSeconds = steps;
                _currentPass = 0;
                _lastTime = 0;

            }

            /// <summary>
            /// Example with 2 steps: calls at t=0.5 and t=1.2 return the held 0, with the pass
            /// count reaching 1 at 1.2. The call at t=2.3 reaches pass 2, samples the input and
            /// returns it.
            /// </summary>
            public float Smooth (float val)
            {
                if (Enabled == false) return val;

                // The pass count advances only inside Smooth and by at most one per call, so
                // sampling depends on how often the value is read.
                if (Time.time - _lastTime  > 1.0f )
                {
                    _currentPass++;
                    _lastTime = Time.time;

                }

                // Exact equality check, with the pass count reset to 0 on each sample. With 0
                // steps, every call samples.
                if ( _currentPass != StepsInSeconds)
                {

                    return _initialValue;
                } else
                {
                    _currentPass = 0;
                    _initialValue = val;
                    return val;
                }



            }

            /// <summary>
            /// When false, Smooth returns its input unchanged.
            /// </summary>
            public bool Enabled;

            private float _initialValue;

            private int _currentPass;

            private float _lastTime;


            /// <summary>
            /// The constructor always overwrites this default.
            /// </summary>
            public int StepsInSeconds = 1;
        }
    }
}
