/*
 * Drives a fork lifter's four hydraulic axes (lift, tilt, side shift and forward shift) through
 * AGX constraint controllers, and estimates the load on the forks from the lift constraint's
 * force. Init caches each present constraint's target-speed, lock and range controllers, sums the
 * masses of the bodies to ignore, and builds the mass smoother; OnUpdate needs these and so must
 * run after it. Each OnUpdate reads engine state, recomputes the force limit and measured mass,
 * and then turns each axis's normalized command into a target speed or locks the axis at its
 * current position. No command is applied while the post-spawn trim runs. Fork collision, ground
 * and pallet notifications received from outside are re-raised as events.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using VehicleDynamics.ComponentBasedModel;
using AGXUnity;
using agx;
using VehicleDynamics.Input;
using agxCollide;
using Constraint = AGXUnity.Constraint;
using RangeController = AGXUnity.RangeController;
using RangeReal = AGXUnity.RangeReal;
using RigidBody = AGXUnity.RigidBody;

namespace VehicleDynamics.AGX
{
    public class FFLiftAGX : BaseVehicleComponent , ILifterAGX, ILifter
    {
        /// <summary>
        /// Side and shift constraints are null-checked wherever they are used, so they may be left
        /// unset; lift and tilt are read without checks in the update path and must be assigned.
        /// </summary>
        public Constraint cons_lift;
        public Constraint cons_tilt;
        public Constraint cons_side;
        public Constraint cons_shift;

        public event ForkCollision OnForkCollision;

        public event ForkTouchingGround OnForkTouchingGround;

        public event ForkUp OnForkIsNotTouchingGround;

        public event OnPalletLoad OnPalletLoad;

        public event OnPalletUnload OnPalletUnload;

        #region Public variables

        //Drive variables
        public float NormalizedLifterSpeedCmd { get; set; }

        public float NormalizedTiltSpeedCmd { get; set; }

        public float NormalizedSideSpeedCmd { get; set; }

        public float NormalizedShiftSpeedCmd { get; set; }

        public float HydraulicEffectiveness { get; set; }

        //Outputs
        public float NormalizedLiftSpeed
        {
            // The divisor is the base speed, but the commanded speed can reach twice speedLift at
            // high rpm, so the result can exceed 1: at 0.45 with speedLift 0.3 it reads 1.5.
            get { if (cons_lift != null) { return cons_lift.GetCurrentSpeed(Constraint.ControllerType.Primary) / speedLift * 1f; } return 0; } 
        }

        public float NormalizedLiftValue
        {
            get
            {
                // Divides by the range's Max only and clamps to 0..1, e.g. a lift of 1.2 with a
                // range max of 3.0 gives 0.4; it reads cons_lift without a null check.
                return Mathf.Clamp01(LiftValue / cons_lift.GetController<RangeController>(Constraint.ControllerType.Primary).Range.Max);
            }
        }

        public float LiftValue
        {
            get
            {
                if (cons_lift != null)
                { 
                    // Rounded to two decimals and kept in the lift constraint's own units, the
                    // same units as its range and endOfRunThresholdMeters.
                    return (float)Math.Round(cons_lift.GetCurrentAngle(Constraint.ControllerType.Primary),2);
                }
                return 0;
            }
        }

        public float SideShiftValue
        {
            get
            {
                if (cons_side != null)
                {
                    return (float)Math.Round(cons_side.GetCurrentAngle(Constraint.ControllerType.Primary),2);
                }
                return 0;
            }
        }

        public float TiltValue
        {
            get
            {
                if (cons_tilt != null)
                {

                    // Only the tilt value is converted from the constraint's radians to degrees
                    // before rounding.
                    return (float)Math.Round(agx.agxSWIG.radiansToDegrees(cons_tilt.GetCurrentAngle(Constraint.ControllerType.Primary)),2);
                }
                return 0;
            }
        }

        public float ForwardShiftValue
        {
            get
            {
                if (cons_shift != null)
                {
                    return (float)Math.Round(cons_shift.GetCurrentAngle(Constraint.ControllerType.Primary),2);
                }
                return 0;
            }
        }

        public float MassLoaded
        {
            get
            {
                if (cons_lift != null)
                {
                    // Subtracts the summed ignore-list masses from the measured total, rounds, and
                    // floors the result at zero: 1450 measured minus 1200 of fork bodies reads
                    // 250, and a measurement below 1200 reads 0.
                    return Mathf.Clamp(Mathf.Round((float)(totalMass - _initialForkMass)), 0, float.MaxValue);
                }
                return 0;
            }
        }
        #endregion public variables
        #region Private variables
        /// <summary>
        /// Filled by Init from each constraint's primary controllers; each axis switches between
        /// speed-driven and held by its lock controller.
        /// </summary>
        private TargetSpeedController liftSpeedController, tiltSpeedController, sideSpeedController, shiftSpeedController;
        private LockController liftLockController, tiltLockController, sideLockController, shiftLockController;
        private RangeController liftRangeController, tiltRangeController, sideRangeController, shiftRangeController;

        /// <summary>
        /// Set when an axis is driven and cleared by its Lock method; these flags back the
        /// IsXActive properties.
        /// </summary>
        private bool lifterActive = false, siderActive = false, shifterActive = false, tilterActive = false;
        private float _initialTiltAngle = 0f;

        [Header("Configuration")]
        [SerializeField] private float speedLift = 0.3f;
        [SerializeField] private float speedSide = 0.2f;
        [SerializeField] private float speedShift = 0.2f;
        [SerializeField] private float speedTilt = 0.2f;
        /// <summary>
        /// Margin before each range end within which motion toward that end is refused; meters for
        /// the linear axes, degrees for tilt (converted to radians at use).
        /// </summary>
        [SerializeField] private float endOfRunThresholdMeters = 0.005f;
        [SerializeField] private float endOfRunThresholdDegrees = 1.0f;
        /// <summary>
        /// Upper force bound when lowering and the base of the rpm-scaled lifting limit.
        /// </summary>
        [SerializeField] private float maxForce = 20000f;
        /// <summary>
        /// Margin on the measured fork force; lifting is allowed only when the rpm-scaled limit
        /// exceeds force × factor.
        /// </summary>
        [SerializeField] private float factor = 1.2f;


        /// <summary>
        /// Mass of the fork's own bodies, summed in Init and subtracted from the measured total in
        /// MassLoaded.
        /// </summary>
        private double _initialForkMass = 0;
        /// <summary>
        /// Reused by CalculateTotalMass each step so reading the constraint force allocates
        /// nothing.
        /// </summary>
        private Vec3 _cachedForceVector = new Vec3();
        private Vec3 _cachedTorqueVector = new Vec3();
        /// <summary>
        /// Reset whenever the lift accelerates sharply; the mass is re-sampled only once it has run
        /// past its threshold.
        /// </summary>
        private Timer timer = new Timer();

        //Lifting Enable calculation
        private double lifterSpeedPrev = 0.0;
        /// <summary>
        /// Raw or smoothed mass from the lift force; it keeps its last value between samples.
        /// </summary>
        private double totalMass = 0;
        
        private List<ExtensibleArm> columnArms = new List<ExtensibleArm>();
        /// <summary>
        /// Starts true and is only refreshed when a power train is present.
        /// </summary>
        private bool engineOn = true;

        //Inputs
        private PowerTrainAGX _powerTrainAGX;
        BasicStepValueController _smoothing;

        #endregion private variables

        #region MonoBehaviour methods
        [Header("Mass Calculation Filter")]
        public bool EnableMassFilter = false;
        [Range(1, 10)]
        [SerializeField]
        public int Steps = 2;
        #endregion
        #region Public methods

        #region BaseVehicleComponent methods
        /// <summary>
        /// Caches the controllers, enables force computation on the lift constraint, gathers arms,
        /// builds the smoother before SetMassEnable writes to it, sums ignore-list masses, resets
        /// the timer, then marks the component initialized.
        /// </summary>
        public override void Init()
        {
            if (cons_lift)
            {
                liftSpeedController = cons_lift.GetController<TargetSpeedController>(Constraint.ControllerType.Primary);
                liftLockController = cons_lift.GetController<LockController>(Constraint.ControllerType.Primary);
                liftRangeController = cons_lift.GetController<RangeController>(Constraint.ControllerType.Primary);
                // getLastForce in setLifterSpeed and CalculateTotalMass reads forces that the
                // constraint computes only with this enabled.
                cons_lift.Native.setEnableComputeForces(true);
            }

            if (cons_side)
            {
                sideSpeedController = cons_side.GetController<TargetSpeedController>(Constraint.ControllerType.Primary);
                sideLockController = cons_side.GetController<LockController>(Constraint.ControllerType.Primary);
                sideRangeController = cons_side.GetController<RangeController>(Constraint.ControllerType.Primary);
            }
            if (cons_tilt)
            {
                tiltSpeedController = cons_tilt.GetController<TargetSpeedController>(Constraint.ControllerType.Primary);
                tiltLockController = cons_tilt.GetController<LockController>(Constraint.ControllerType.Primary);
                tiltRangeController = cons_tilt.GetController<RangeController>(Constraint.ControllerType.Primary);
            }
            if (cons_shift)
            {
                shiftSpeedController = cons_shift.GetController<TargetSpeedController>(Constraint.ControllerType.Primary);
                shiftLockController = cons_shift.GetController<LockController>(Constraint.ControllerType.Primary);
                shiftRangeController = cons_shift.GetController<RangeController>(Constraint.ControllerType.Primary);
            }

            if (columnArmsHolder != null)
            {
                // Only components on the holder itself are collected, not those on its children.
                ExtensibleArm[] arms = columnArmsHolder.GetComponents<ExtensibleArm>();
                for (int i = 0; i < arms.Length; i++)
                {
                    columnArms.Add(arms[i]);
                }
            }

            _smoothing = new BasicStepValueController(0, Steps);
            SetMassEnable(EnableMassFilter);

            _initialForkMass = 0;
            if (agxRigidBodyMassIgnoreList != null)
            {
                foreach (RigidBody rb in agxRigidBodyMassIgnoreList)
                {
                    if (rb != null)
                    {
                        // UserValue is the mass entered for the body, so the sum reflects
                        // configured masses.
                        _initialForkMass += rb.MassProperties.Mass.UserValue;
                    }
                }
            }

            SaveRanges();
            // Recreated so the mass-sampling delay starts counting from initialization.
            timer = new Timer();

            // Full hydraulic effectiveness; every axis speed is multiplied by this value.
            HydraulicEffectiveness = 1f;
            _init = true;
        }

        

        public override void InjectDependencies(IContainer container)
        {
            // Resolves the power train that provides engine state and rpm; updateInputs skips the
            // refresh when it is missing.
            _powerTrainAGX = container.GetVehicleComponent<VehicleDynamics.Input.PowerTrainAGX>();
        }

        /// <summary>
        /// Inputs come first so engineOn and rpm are current; the force limit must be computed
        /// before setLifterSpeed compares against it.
        /// </summary>
        public override void OnUpdate()
        {
            updateInputs();
            CalculateMaxForcePerRPM();
            CalculateTotalMass();

            // During the trim no setter runs, so the zero-position locks set by trimToZero are not
            // overwritten.
            if (!_isTrimming)
            {
                // Each setter below would lock its axis as well with the engine off, since each
                // one also tests engineOn.
                if ((!engineOn) && !_IsSpawning)
                {
                    LockElevator();
                    LockColumn();
                    LockSide();
                    LockShift();
                }
                else
                {
                    setLifterSpeed();
                    SetTiltSpeed();
                    SetSideSpeed();
                    SetShiftSpeed();
                }
            }
            // Arms follow the rounded lift position every update, even during the trim.
            foreach (ExtensibleArm arm in columnArms)
                arm.ArmLength = LiftValue;
        }

        public override void OnStartSpawn()
        {
            _IsSpawning = true;
        }

        public override void OnFinishSpawn()
        {
            _IsSpawning = false;
            // The trim lasts one second after spawning ends.
            IEnumerator trimToZeroCoroutine = trimToZero(1);
            StartCoroutine(trimToZeroCoroutine);
        }

        /// <summary>
        /// Disables each present axis's speed controller and locks it at position 0, so the
        /// constraints pull back to zero while _isTrimming blocks OnUpdate's commands;
        /// WaitForSeconds uses scaled time, and normal control resumes on the next update after it
        /// ends.
        /// </summary>
        IEnumerator trimToZero(float _trimTime)
        {
            _isTrimming = true;
            if (cons_lift)
            {
                liftSpeedController.Enable = false;
                liftSpeedController.LockAtZeroSpeed = false;
                liftLockController.Enable= true;
                liftLockController.Position = 0;
            }

            if (cons_side)
            {
                sideSpeedController.Enable = false;
                sideSpeedController.LockAtZeroSpeed = false;
                sideLockController.Enable = true;
                sideLockController.Position = 0;
            }

            if (cons_tilt)
            {
                tiltSpeedController.Enable = false;
                tiltSpeedController.LockAtZeroSpeed = false;
                tiltLockController.Enable = true;
                tiltLockController.Position = 0;
            }

            if (cons_shift)
            {
                shiftSpeedController.Enable = false;
                shiftSpeedController.LockAtZeroSpeed = false;
                shiftLockController.Enable = true;
                shiftLockController.Position = 0;
            }

            yield return new WaitForSeconds(_trimTime);
            _isTrimming = false;
        }

        /// <summary>
        /// Moves the lift only when the engine is on and the command points away from a reached
        /// range end; otherwise, or when raising lacks engine force, the axis is locked at its
        /// current position.
        /// </summary>
        private void setLifterSpeed()
        {
            // With a range max of 2.0 and a threshold of 0.005, positions above 1.995 count as the
            // top end: upward commands are refused there but downward ones still pass.
            bool endOfRunMaxReached = cons_lift.GetCurrentAngle(Constraint.ControllerType.Primary) > liftRangeController.Range.Max - endOfRunThresholdMeters;
            bool endOfRunMinReached = cons_lift.GetCurrentAngle(Constraint.ControllerType.Primary) < liftRangeController.Range.Min + endOfRunThresholdMeters;
            Vec3 forceVector = new Vec3();
            Vec3 torqueVector = new Vec3();
            // The y component of the constraint's last solved force is taken as the load the forks
            // are holding.
            cons_lift.Native.getLastForce(0, ref forceVector, ref torqueVector);
            float forkForce = (float)forceVector.y;
            // With a limit of 16000 and factor 1.2, a fork force of 12000 (×1.2 = 14400) is
            // enough, but 14000 (16800) is not.
            bool enoughEngineForce = currentMaxForcePerRPM > forkForce*factor;
            
            if (engineOn && ((NormalizedLifterSpeedCmd > 0 && !endOfRunMaxReached) || (NormalizedLifterSpeedCmd < 0 && !endOfRunMinReached)))
            {                
                // The lock must be off and the speed controller on, or the lock would hold the
                // position against the new speed.
                liftLockController.Enable = false;
                liftSpeedController.Enable = true;
                liftSpeedController.LockAtZeroSpeed = false;

                // With speedLift 0.3, rpm 1800 over a min rpm of 900 gives 2, so the max speed is
                // 0.6; rpm 700 gives 0.78, clamped up to 0.3. A command of 0.5 at 0.6 with full
                // effectiveness sets 0.3.
                float normalizedRpm = _powerTrainAGX.Rpm() / _powerTrainAGX.MinRpm;
                float maxSpeed = Mathf.Clamp(speedLift * normalizedRpm, speedLift, 2*speedLift);

                liftSpeedController.Speed = NormalizedLifterSpeedCmd * maxSpeed * HydraulicEffectiveness;
                if (NormalizedLifterSpeedCmd > 0)
                {
                    if (enoughEngineForce)
                    {
                        // Raising is capped at the rpm-scaled force limit, so the speed controller
                        // cannot push harder than the engine currently allows.
                        liftSpeedController.ForceRange = new RangeReal(-4000, currentMaxForcePerRPM); ;
                    }
                    else
                    {
                        // A positive command without enough engine force holds the lift where it
                        // is rather than letting it rise.
                        LockElevator();
                    }
                }
                else
                {
                    // Lowering uses the fixed maxForce, independent of rpm.
                    liftSpeedController.ForceRange = new RangeReal(-4000, maxForce); ;
                }
                lifterActive = true;
            }        

            else
            {
                LockElevator();
            }
        }

        /// <summary>
        /// Thresholds are converted to radians to match the tilt constraint's angle. Speed is not
        /// rpm-scaled as the lift's is, and the speed controller's Enable flag is left as
        /// LockColumn or trimToZero last set it.
        /// </summary>
        private void SetTiltSpeed()
        {
            bool endOfRunMaxReached = cons_tilt.GetCurrentAngle(Constraint.ControllerType.Primary) > tiltRangeController.Range.Max - agx.agxSWIG.degreesToRadians(endOfRunThresholdDegrees);
            bool endOfRunMinReached = cons_tilt.GetCurrentAngle(Constraint.ControllerType.Primary) < tiltRangeController.Range.Min + agx.agxSWIG.degreesToRadians(endOfRunThresholdDegrees);

            if (engineOn && ((NormalizedTiltSpeedCmd > 0 && !endOfRunMaxReached) || (NormalizedTiltSpeedCmd < 0 && !endOfRunMinReached)))
            {
                tiltSpeedController.Speed = speedTilt * NormalizedTiltSpeedCmd * HydraulicEffectiveness;
                tiltSpeedController.LockAtZeroSpeed = false;
                tiltLockController.Enable = false;
                tilterActive = true;
            }
            else
            {
                LockColumn();
            }
        }

        /// <summary>
        /// Without a side constraint nothing is done. The &amp;&amp; in the condition binds tighter
        /// than ||, so it groups the same way as the other axes.
        /// </summary>
        private void SetSideSpeed()
        {
            if (cons_side == null) return;
            bool endOfRunMaxReached = cons_side.GetCurrentAngle(Constraint.ControllerType.Primary) > sideRangeController.Range.Max - endOfRunThresholdMeters;
            bool endOfRunMinReached = cons_side.GetCurrentAngle(Constraint.ControllerType.Primary) < sideRangeController.Range.Min + endOfRunThresholdMeters;

            if (engineOn && (NormalizedSideSpeedCmd > 0 && !endOfRunMaxReached || (NormalizedSideSpeedCmd < 0 && !endOfRunMinReached)))
            {
                sideSpeedController.Speed = speedSide * NormalizedSideSpeedCmd * HydraulicEffectiveness;
                sideSpeedController.LockAtZeroSpeed = false;
                sideLockController.Enable = false;
                siderActive = true;
            }
            else
            {
                LockSide();
            }
        }

        /// <summary>
        /// Same scheme as the side axis, with the meter threshold; nothing happens without a shift
        /// constraint.
        /// </summary>
        private void SetShiftSpeed()
        {
            if (cons_shift != null)
            {
                bool endOfRunMaxReached = cons_shift.GetCurrentAngle(Constraint.ControllerType.Primary) > shiftRangeController.Range.Max - endOfRunThresholdMeters;
                bool endOfRunMinReached = cons_shift.GetCurrentAngle(Constraint.ControllerType.Primary) < shiftRangeController.Range.Min + endOfRunThresholdMeters;

                if (engineOn && ((NormalizedShiftSpeedCmd > 0 && !endOfRunMaxReached) || (NormalizedShiftSpeedCmd < 0 && !endOfRunMinReached)))
                {
                    shiftSpeedController.Speed = speedShift * NormalizedShiftSpeedCmd * HydraulicEffectiveness;
                    shiftSpeedController.LockAtZeroSpeed = false;
                    shiftLockController.Enable = false;
                    shifterActive = true;
                }
                else
                {
                    LockShift();
                }
            }
        }

        /// <summary>
        /// Holds the lift at its current position by setting the lock to the current angle and
        /// asking the speed controller to hold zero speed. Called on every idle update, it
        /// re-captures the position each time.
        /// </summary>
        private void LockElevator()
        {
            liftSpeedController.Speed = 0f;
            liftSpeedController.LockAtZeroSpeed = true;
            liftLockController.Position = (float)cons_lift.GetCurrentAngle(AGXUnity.Constraint.ControllerType.Primary);
            liftLockController.Enable = true;
            liftSpeedController.Enable = true;
            lifterActive = false;
        }

        /// <summary>
        /// Tilt counterpart of LockElevator; cons_tilt is read without a null check.
        /// </summary>
        private void LockColumn()
        {
            tiltSpeedController.Enable = true;
            tiltSpeedController.Speed = 0f;
            tiltSpeedController.LockAtZeroSpeed = true;
            tiltLockController.Enable = true;
            tiltLockController.Position = (float)cons_tilt.GetCurrentAngle(AGXUnity.Constraint.ControllerType.Primary);
            tilterActive = false;
        }

        /// <summary>
        /// Side counterpart of LockElevator; does nothing when there is no side constraint.
        /// </summary>
        private void LockSide()
        {
            if (cons_side != null)
            {
                sideSpeedController.Enable = true;
                sideSpeedController.Speed = 0f;
                sideSpeedController.LockAtZeroSpeed = true;
                sideLockController.Enable = true;
                sideLockController.Position = (float)cons_side.GetCurrentAngle(AGXUnity.Constraint.ControllerType.Primary);
                siderActive = false;
            }
        }

        /// <summary>
        /// Shift counterpart of LockElevator; does nothing when there is no shift constraint.
        /// </summary>
        private void LockShift()
        {
            if (cons_shift != null)
            {
                shiftSpeedController.Enable = true;
                shiftSpeedController.Speed = 0f;
                shiftSpeedController.LockAtZeroSpeed = true;
                shiftLockController.Enable = true;
                shiftLockController.Position = (float)cons_shift.GetCurrentAngle(AGXUnity.Constraint.ControllerType.Primary);
                shifterActive = false;
            }
        }


        /// <summary>
        /// The builder is reused across calls so that building the status text allocates no new
        /// builder each time.
        /// </summary>
        private StringBuilder _sb = new StringBuilder();
        public override string ToString()
        {
            _sb.Clear();
            // Before Init the controllers are still unset, so only this short text is returned.
            if (!_init) return "Not initialized";

            _sb.Append("-- Lifter Info ---\n");
            _sb.Append(string.Format("Normalized Lift Speed Input: {0:F3}\n", NormalizedLifterSpeedCmd));
            _sb.Append(string.Format("Normalized Tilt Speed Input: {0:F3}\n", NormalizedTiltSpeedCmd));
            _sb.Append(string.Format("Normalized Shift Speed Input: {0:F3}\n", NormalizedShiftSpeedCmd));
            _sb.Append(string.Format("Normalized Side Speed Input: {0:F3}\n", NormalizedSideSpeedCmd));
            _sb.Append(string.Format("Normalized Lift Value: {0:F3}\n", NormalizedLiftValue));
            _sb.Append(string.Format("Hydraulic Effectiveness: {0:F3}\n", HydraulicEffectiveness));
            _sb.Append(" Lift\n");
            _sb.Append(string.Format("    Speed: {0:F3}\n", liftSpeedController.Speed));
            _sb.Append(string.Format("     Lift: {0:F3}\n", LiftValue));
            _sb.Append(" Side\n");
            _sb.Append(string.Format("    Speed Target: {0:F3}\n", sideSpeedController.Speed));
            _sb.Append(string.Format("    Value: {0:F3}\n", SideShiftValue));
            _sb.Append(" Tilt\n");
            _sb.Append(string.Format("    Speed Target: {0:F3}\n", tiltSpeedController.Speed));
            _sb.Append(string.Format("     Tilt: {0:F3}\n", TiltValue));
            _sb.Append(" Shift\n");
            _sb.Append(string.Format("    Speed Target: {0:F3}\n", shiftSpeedController.Speed));
            _sb.Append(string.Format("     Shift: {0:F3}\n", ForwardShiftValue));
            _sb.Append(string.Format("Mass Loaded: {0:F3}\n", MassLoaded));
            return _sb.ToString();
        }
        #endregion IComponent methods

        /// <summary>
        /// Resets the smoother's held value to 0 and clears its pass count, so the smoothed mass
        /// reads 0 until the next accepted reading; the Enabled flag is left unchanged.
        /// </summary>
        public void SetMassSteps(int liftSteps)
        {
            _smoothing.Set(0, liftSteps);
        }

        /// <summary>
        /// While disabled, Smooth passes each raw mass reading straight through.
        /// </summary>
        public void SetMassEnable(bool liftEnableMassFilter)
        {
            _smoothing.Enabled = liftEnableMassFilter;
        }
        #region ILifter methods
        public void NotifyCollision(GameObject collisionSource, GeometryContact geometryContact, Tags[] tags)
        {
            OnForkCollision?.Invoke(collisionSource, geometryContact, tags);
        }

        public void NotifyTouchingGround(GameObject collisionSource)
        {
            // The flag is updated before the event fires, so handlers see the new state.
            IsTouchingGround = true;
            OnForkTouchingGround?.Invoke(collisionSource);
        }

        public void NotifyIsNotTouchingGround()
        {
            IsTouchingGround = false;
            OnForkIsNotTouchingGround?.Invoke();
        }

        public void NotifyIsPalletLoaded(GameObject loadedPallet)
        {
            OnPalletLoad?.Invoke(loadedPallet);
        }

        public void NotifyIsPalletUnloaded(GameObject unloadedPallet)
        {
            OnPalletUnload?.Invoke(unloadedPallet);
        }

        public bool IsTouchingGround { get; private set; }

        public bool IsMoving
        {
            get
            {
                // Exact float comparison, so any nonzero residual speed counts as moving; lift and
                // tilt are read without null checks.
                bool anyMoving = cons_lift.GetCurrentSpeed(Constraint.ControllerType.Primary) != 0f
                    || (cons_side != null && cons_side.GetCurrentSpeed(Constraint.ControllerType.Primary) != 0f)
                    || cons_tilt.GetCurrentSpeed(Constraint.ControllerType.Primary) != 0f
                    || (cons_shift != null && cons_shift.GetCurrentSpeed(Constraint.ControllerType.Primary) != 0f);
                return anyMoving && engineOn;
            }
        }

        /// <summary>
        /// IsLifting and IsLiftActive both report the same flag.
        /// </summary>
        public bool IsLifting => lifterActive;
        public bool IsLiftActive => lifterActive;
        public bool IsSideActive => siderActive;
        public bool IsTiltActive => tilterActive;
        public bool IsShiftActive => shifterActive;

        public void SetForkSeparation(int _index)
        { }
        public void SetSideLocked(bool b)
        { }
        public void LockAnyMovement(bool islock)
        { }
        #endregion ILifter methods
        #endregion public methods

        #region Private methods
        private void CalculateMaxForcePerRPM()
        {
            // For example, a maxForce of 20000 at half of max rpm gives 10000. Without a power
            // train, engineNormalizedRPM stays 0, and so does the limit.
            currentMaxForcePerRPM = maxForce * engineNormalizedRPM;
        }

        /// <summary>
        /// Estimates the total supported mass from the lift constraint's force divided by gravity,
        /// sampled only after the lift has gone without a sharp acceleration for long enough, then
        /// passes it through the step smoother.
        /// </summary>
        private void CalculateTotalMass()
        {
            double speed = 0;
            liftSpeedController.Native.getVelocity(ref speed);
            // Finite difference over one fixed step; a change of more than 1 in either direction
            // restarts the settling timer.
            double acc = (speed - lifterSpeedPrev)/Time.fixedDeltaTime;

            if (acc > 1 || acc < -1)
            {
                timer.reset();
            }

            if (timer.getTime() > 250)
            {
                
                if (cons_lift.Native.getLastForce(0, ref _cachedForceVector, ref _cachedTorqueVector))
                {
                    // A force y of 14715 at about 9.81 gives roughly 1500, floored to whole units.
                    totalMass = System.Math.Floor(_cachedForceVector.y / agx.agxSWIG.GRAVITY_ACCELERATION);
                }
                else
                {
                    // Reads as zero mass when no force is available from the constraint.
                    totalMass = 0;
                }
            }
            // The smoothed value is written back, so while the smoother holds, totalMass holds
            // too.
            totalMass = _smoothing.Smooth((float)totalMass);
            lifterSpeedPrev = speed;
        }

        private void SaveRanges()
        {
        }
        #endregion private methods

        private void updateInputs()
        {
            if (_powerTrainAGX)
            {
                engineOn = _powerTrainAGX.IsWorking();
                // Rpm is normalized by max rpm here, whereas setLifterSpeed normalizes by min rpm.
                engineNormalizedRPM = _powerTrainAGX.Rpm() / _powerTrainAGX.MaxRpm;
            }
        }

        #region Private structs


        /// <summary>
        /// When enabled, returns a held value and accepts a new input only after StepsInSeconds
        /// passes, with one pass counted each time more than a second of Time.time has elapsed
        /// since the last pass.
        /// </summary>
        private class BasicStepValueController
        {
            public int StepsInSeconds = 1;
            private float _initialValue;
            public bool Enabled;

            private int _currentPass;
            private float _lastTime;

            public BasicStepValueController(float initialValue, int steps)
            {
                Set(initialValue, steps);
            }

            public void Set(float initialValue, int steps)
            {
                this._initialValue = initialValue;
                this.StepsInSeconds = steps;
                this._currentPass = 0;
                this._lastTime = 0;
            }

            public float Smooth(float val)
            {
                if (!Enabled) return val;


                if (Time.time - _lastTime > 1)
                {
                    _currentPass++;
                    _lastTime = Time.time;
                }

                // With StepsInSeconds 2: a call at 1.1 s counts pass 1 and returns the held value,
                // and a call at 2.2 s counts pass 2, accepts and returns the input, and starts
                // counting again.
                if (_currentPass != StepsInSeconds) return _initialValue;
                else
                {
                    _currentPass = 0;
                    _initialValue = val;
                    return val;
                }
            }
        }
        #endregion private structs

        [Tooltip("Rigidbodies to exclude from mass calculation")]
        public List<RigidBody> agxRigidBodyMassIgnoreList;

        [Header("Outputs")]
        [SerializeField]
        private float currentMaxForcePerRPM = 0;
        [Header("Column Configuration")]
        [Tooltip("This object contains the extensible arms that move the physical and visual pieces of the column")]
        public GameObject columnArmsHolder;

        private bool _init = false;

        private bool _IsSpawning = false; 
        private bool _isTrimming = false;
        private float engineNormalizedRPM = 0;
    }
}
