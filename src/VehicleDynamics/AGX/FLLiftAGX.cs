/*
 * Drives a forklift's lift, tilt, side and shift joints through the AGX controllers on their
 * constraints, and estimates the load mass from the lift joint's force. Each update, OnUpdate
 * refreshes the engine state from the power train, recomputes the mass, and then either locks
 * every axis or turns the normalized speed commands into target speeds. An axis moves by enabling
 * its target speed controller, and it holds still by enabling its lock controller at the current
 * position. Init must run before OnUpdate, because it fetches those controllers. After spawning, a
 * coroutine holds every axis at zero for one second. Every update, the lift value also sets the
 * column arm lengths and picks Normal or Turtle mode on the power train.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using AGXUnity;
using VehicleDynamics.ComponentBasedModel;
using VehicleDynamics.Input;
using agx;
using agxCollide;
using static VehicleDynamics.RabbitTurtleControl;
using UnityEngine;
using Debug = UnityEngine.Debug;
using Math = System.Math;
using Constraint = AGXUnity.Constraint;
using RigidBody = AGXUnity.RigidBody;
using LockController = AGXUnity.LockController;
using TargetSpeedController = AGXUnity.TargetSpeedController;
using RangeController = AGXUnity.RangeController;

namespace VehicleDynamics.AGX
{
	/// <summary>
	/// Implements both lifter interfaces. The Notify methods below take sensing results from other
	/// components and raise the matching events.
	/// </summary>
	public class FLLiftAGX : BaseVehicleComponent, ILifterAGX, ILifter
	{
		public event ForkCollision         OnForkCollision;
		public event ForkTouchingGround    OnForkTouchingGround;
		public event ForkUp                OnForkIsNotTouchingGround;
		public event OnPalletLoad          OnPalletLoad;
		public event OnPalletUnload        OnPalletUnload;

		[Header("Configuration")]
		 
		[SerializeField] private float speedLift                  = 0.3f;
		[SerializeField] private float _minMastHeight             = 0.0f;
		[SerializeField] private float speedSide                  = 0.2f;
		[SerializeField] private float speedShift                 = 0.2f;
		[SerializeField] private float speedTilt                  = 0.2f;
		/// <summary>
		/// End-of-run margins: an axis may not keep moving toward a limit once it is within this
		/// distance of it. For example, with a lift maximum of 3.0, upward motion stops above
		/// 2.995. Tilt uses the degree margin, converted to radians.
		/// </summary>
		[SerializeField] private float endOfRunThresholdMeters    = 0.005f;
		[SerializeField] private float endOfRunThresholdDegrees   = 1f;

		/// <summary>
		/// Created stopped. CalculateTotalMass resets it on every acceleration spike and only
		/// refreshes the mass once getTime passes 250.
		/// </summary>
		private agx.Timer timer = new agx.Timer(false);
		
		private System.Text.StringBuilder _sb = new StringBuilder();

		[Range(1, 10)]
		[SerializeField]
		public int Steps = 2;

		/// <summary>
		/// Each entry is a total fork separation; SetForkSeparation gives half of it to each fork's
		/// lock controller.
		/// </summary>
		public List<float> forkSeparationPositions; // fork positions.
		
		private List<ExtensibleArm> columnArms = new List<ExtensibleArm>();
		
		public Constraint cons_lift;
		public Constraint cons_tilt;
		public Constraint cons_side;
		public Constraint cons_shift;

		public Constraint cons_left_fork;
		public Constraint cons_right_fork;

		private TargetSpeedController liftSpeedController;
		private TargetSpeedController tiltSpeedController;
		private TargetSpeedController sideSpeedController;
		private TargetSpeedController shiftSpeedController;
		
		private LockController liftLockController;
		private LockController tiltLockController;
		private LockController sideLockController;
		private LockController shiftLockController;

		private LockController leftForkLockController;
		private LockController rightForkLockController;

		private RangeController liftRangeController;
		private RangeController tiltRangeController;
		private RangeController sideRangeController;
		private RangeController shiftRangeController;

		private bool lifterActive;
		private bool siderActive;
		private bool shifterActive;
		private bool tilterActive;

		private float _initialTiltAngle;
		
		private double _initialForkMass;        // Initial Mass of all extra attachments to the lifter
		private Vec3 _cachedForceVector;        // Cached value of the computed forces of the lifter
		private Vec3 _cachedTorqueVector;       // Cached value of the computed torques of the lifter
		
		private double lifterSpeedPrev = 0;		// Memory value used in CalculateTotalMass Function
		private double totalMass = 0;			// Accumulator for total mass calculation; includes the mass of the lifter +mast +the load
		private PowerTrainAGX _powerTrainAGX;

		private BasicStepValueController _smoothing;

		[Tooltip("Rigidbodies to exclude from mass calculation")]
		public List<RigidBody> agxRigidBodyMassIgnoreList;
		
		[Header("Mass Calculation Filter")]
		public bool EnableMassFilter;
		
		[Header("Column Configuration")]
		[Tooltip("This object contains the extensible arms that move the physical and visual pieces of the column")]
		public GameObject columnArmsHolder;

		/// <summary>
		/// Set at the end of Init; until then ToString returns a placeholder.
		/// </summary>
		private bool _init;
		
		/// <summary>
		/// The sign selects the direction and the size scales the axis speed. A nonzero shift
		/// command also blocks lifting.
		/// </summary>
		public float NormalizedLifterSpeedCmd { get; set; }
		public float NormalizedTiltSpeedCmd { get; set; }
		public float NormalizedSideSpeedCmd { get; set; }
		public float NormalizedShiftSpeedCmd { get; set; }
		
		/// <summary>
		/// Defaults to true, so the axes stay drivable when no power train is injected.
		/// </summary>
		bool engineOn = true;

		/// <summary>
		/// While true, the axes are not locked when the engine is off.
		/// </summary>
		private bool _IsSpawning;
		/// <summary>
		/// While true, OnUpdate skips all axis control so the trim coroutine's locks stay in
		/// charge.
		/// </summary>
		private bool _isTrimming;
		private bool _isSideLocked;
		private float _forkSeparation = 0;
		private bool _isTiltLocked;
		private bool _isLifterLocked;
		private bool _isFullyLocked;		// If the lifter is fully locked from all movements


		/// <summary>
		/// Current lift speed relative to the configured maximum; for example, 0.15 / 0.3 gives
		/// 0.5.
		/// </summary>
		public float NormalizedLiftSpeed
		{
			get
			{
				if (cons_lift != null)
					return (float) cons_lift.GetCurrentSpeed(Constraint.ControllerType.Primary) / speedLift;

				return 0;
			}
			
		}
		public float HydraulicEffectiveness { get; set; }
		/// <summary>
		/// Lift position as a fraction of the range maximum, clamped to 0..1; for example, 1.2 /
		/// 2.4 gives 0.5.
		/// </summary>
		public float NormalizedLiftValue
		{
			get
			{
				return Mathf.Clamp01(LiftValue / cons_lift.GetController<RangeController>(Constraint.ControllerType.Primary).Range.Max);
			}
		}
		
		/// <summary>
		/// Rounded to two decimals, so the column arms and the Turtle check see steps of 0.01.
		/// </summary>
		public float LiftValue
		{
			get
			{
				if (cons_lift != null)
					return (float) Math.Round(cons_lift.GetCurrentAngle(Constraint.ControllerType.Primary), 2);
				return 0;
			}
		}
		public float SideShiftValue
		{
			get
			{
				if (cons_side != null)
					return (float) Math.Round(cons_side.GetCurrentAngle(Constraint.ControllerType.Primary), 2);
				return 0;
			}
		}
		/// <summary>
		/// Unlike the other axis values, this one is converted from radians to degrees before
		/// rounding.
		/// </summary>
		public float TiltValue
		{
			get
			{
				if (cons_tilt != null)
					return (float) Math.Round(agxSWIG.radiansToDegrees(cons_tilt.GetCurrentAngle(Constraint.ControllerType.Primary)), 2);
				return 0;
			}
		}
		public float ForwardShiftValue
		{
			get
			{
				if (cons_shift != null)
					return (float) Math.Round(cons_shift.GetCurrentAngle(Constraint.ControllerType.Primary), 2);
				return 0;
			}
		}

		/// <summary>
		/// Subtracts the mass of the ignored attachments, then rounds and clamps at zero. For
		/// example, a total of 1530 with 30 ignored gives 1500, and a total of 20 gives 0.
		/// </summary>
		public float MassLoaded
		{
			get
			{
				if (cons_lift != null)
					return Mathf.Clamp(Mathf.Round((float) (totalMass - _initialForkMass)), 0, Single.MaxValue);
				return 0;
			}
		}
		
		public bool IsTouchingGround
		{
			get; private set;
		}
		
		/// <summary>
		/// True when any present axis has a nonzero speed, and only while the engine is on. The
		/// side and shift joints are optional and are checked for null.
		/// </summary>
		public bool IsMoving
		{
			get
			{
				return (cons_lift.GetCurrentSpeed(Constraint.ControllerType.Primary) != 0 ||
				        (cons_side != null && cons_side.GetCurrentSpeed(Constraint.ControllerType.Primary) != 0) ||
				        cons_tilt.GetCurrentSpeed(Constraint.ControllerType.Primary) != 0 ||
				        (cons_shift != null && cons_shift.GetCurrentSpeed(Constraint.ControllerType.Primary) != 0))
				       && engineOn;
			}
		}

		/// <summary>
		/// Reports the same flag as IsLiftActive.
		/// </summary>
		public bool IsLifting { get { return lifterActive; } }
		
		public bool IsLiftActive
		{
			get { return lifterActive; }
		}

		public bool IsSideActive
		{
			get { return siderActive; }
		}

		public bool IsTiltActive
		{
			get { return tilterActive; }
		}

		public bool IsShiftActive
		{
			get { return shifterActive; }
		}


		/// <summary>
		/// Estimates the carried mass as the vertical component of the lift constraint's last force
		/// divided by gravity. It only does this once the timer shows the lift has been free of
		/// acceleration spikes long enough; until then totalMass keeps its previous value.
		/// </summary>
		private void CalculateTotalMass()
		{
			//Calculate Mass due to Acceleration - LifterMass
			double lifterSpeed = 0;

			lifterSpeed = cons_lift.GetCurrentSpeed(Constraint.ControllerType.Primary);

			//acceleration of the lifter
			var lifterA = (lifterSpeed - lifterSpeedPrev) / Time.fixedDeltaTime;

			//Reset calculation if the accelleration is out of range
			if (lifterA > 1 || lifterA < -1)
			{
				timer.reset(true);
			}

			//Wait until the calculation is stable before Averaging Mass values.
			if (timer.getTime() > 250)
			{
				// Needs force computation, which Init enables on the lift constraint.
				if (cons_lift.Native.getLastForce(0, ref _cachedForceVector, ref _cachedTorqueVector))
				{
					//floor required as slight mismatches in total weight forces (static weight)  
					totalMass = Math.Floor(_cachedForceVector.y / agxSWIG.GRAVITY_ACCELERATION);
				}
				else
				{
					totalMass = 0;
				}
			}

			// Runs on every call. With the filter enabled, totalMass is replaced by the filter's
			// held value between its steps.
			totalMass = _smoothing.Smooth((float) totalMass);

			// Stored for the next call's acceleration.
			lifterSpeedPrev = lifterSpeed;
		}
		
		/// <summary>
		/// engineOn is only refreshed when a power train was injected.
		/// </summary>
		private void updateInputs()
		{
			if (_powerTrainAGX)
			{
				engineOn = _powerTrainAGX.IsWorking();
			}
		}

		/// <summary>
		/// Fetches the controllers only for the constraints that are assigned. The side and shift
		/// joints are optional, while the rest of the code always uses the lift and tilt
		/// controllers.
		/// </summary>
		public override void Init()
		{
			if (cons_lift)
			{
				liftSpeedController = cons_lift.GetController<TargetSpeedController>();
				liftLockController = cons_lift.GetController<LockController>();
				liftRangeController = cons_lift.GetController<RangeController>();
				// Required for getLastForce in CalculateTotalMass.
				cons_lift.Native.setEnableComputeForces(true);
			}
			
			if (cons_side)
			{
				sideSpeedController = cons_side.GetController<TargetSpeedController>();
				sideLockController = cons_side.GetController<LockController>();
				sideRangeController = cons_side.GetController<RangeController>();
			}
			
			if (cons_tilt)
			{
				tiltSpeedController = cons_tilt.GetController<TargetSpeedController>();
				tiltLockController = cons_tilt.GetController<LockController>();
				tiltRangeController = cons_tilt.GetController<RangeController>();
			}

			if (cons_shift)
			{
				shiftSpeedController = cons_shift.GetController<TargetSpeedController>();
				shiftLockController = cons_shift.GetController<LockController>();
				shiftRangeController = cons_shift.GetController<RangeController>();
			}

			if (cons_left_fork && cons_right_fork)
			{
				leftForkLockController = cons_left_fork.GetController<LockController>();
				rightForkLockController = cons_right_fork.GetController<LockController>();
				// Starts with the separation at index 0, or 0 if the list has no such entry.
				SetForkSeparation(0);
			}

			//Create arm components to modify the column visually
			if (columnArmsHolder != null)
			{
				ExtensibleArm[] arms = columnArmsHolder.GetComponents<ExtensibleArm>();
				for (int i = 0; i < arms.Length; i++)
				{
					columnArms.Add(arms[i]);
				}
			}

			// Must exist before SetMassEnable, which writes into it.
			_smoothing = new BasicStepValueController(0, Steps);
			
			SetMassEnable(EnableMassFilter);

			//Calculated from the provided agx rigidbodies
			_initialForkMass = 0;
			// Null entries are skipped. The sum is what MassLoaded subtracts.
			foreach (var agxRigidBodyMassIgnore in agxRigidBodyMassIgnoreList)
			{
				if (agxRigidBodyMassIgnore != null)
				{
					_initialForkMass += agxRigidBodyMassIgnore.MassProperties.Mass.UserValue;
				}
				
			}

			SaveRanges();

			timer = new Timer(false);

			// 1 applies the full configured speed to every axis.
			HydraulicEffectiveness = 1;
			_init = true;
		}

		public override void InjectDependencies(IContainer container)
		{
			_powerTrainAGX = container.GetVehicleComponent<PowerTrainAGX>();

		}

		/// <summary>
		/// Inputs come first so that engineOn is current before the lock-or-drive decision.
		/// </summary>
		public override void OnUpdate()
		{
			updateInputs();
			CalculateTotalMass();			//Mass calculation

			if (!_isTrimming)
			{
				// Locks everything when the engine is off (unless spawning) or when a full lock
				// was requested.
				if ((!engineOn && !_IsSpawning) || _isFullyLocked)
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

			//Visually lowering the mast
			foreach (var arm in columnArms)
			{
				arm.ArmLength = LiftValue;

			}

			// With the default minimum of 0, only a negative lift value selects Turtle.
			_powerTrainAGX.SetMode(LiftValue >= _minMastHeight ? Mode.Normal : Mode.Turtle, true);
		}

		public override void OnStartSpawn()
		{
			_IsSpawning = true;
		}
		
		public override void OnFinishSpawn()
		{
			_IsSpawning = false;
			
			// Starts a one-second trim of all axes back to zero.
			var trimTimer = trimToZero(1f);
            StartCoroutine(trimTimer);
		}

		/// <summary>
		/// Disables the speed controllers and enables the lock controllers at position 0, so each
		/// joint is pulled to its zero. Axis control resumes in OnUpdate once the flag clears. The
		/// side and shift joints are only touched when present.
		/// </summary>
		IEnumerator trimToZero(float _trimTime)
		{
			_isTrimming = true;
			liftSpeedController.Enable = false;
			liftSpeedController.LockAtZeroSpeed = false;
			tiltSpeedController.Enable = false;
			tiltSpeedController.LockAtZeroSpeed = false;
			if (cons_side != null)
			{
				sideSpeedController.Enable = false;
				sideSpeedController.LockAtZeroSpeed = false;
			}
			if (cons_shift != null)
			{
				shiftSpeedController.Enable = false;
				shiftSpeedController.LockAtZeroSpeed = false;
			}
			liftLockController.Enable = true;
			if (cons_side != null) sideLockController.Enable = true;
			tiltLockController.Enable = true;
			if (cons_shift != null) shiftLockController.Enable = true;
			liftLockController.Position = 0;
			if (cons_side != null) sideLockController.Position = 0;
			tiltLockController.Position = 0;
			if (cons_shift != null) shiftLockController.Position = 0;
			yield return new WaitForSeconds(_trimTime);
			_isTrimming = false;

		}
		
		
		/// <summary>
		/// Moves the lift only toward a limit it has not nearly reached. For example, with a
		/// maximum of 3.0 and the lift at 2.996, up is blocked but down is still allowed.
		/// </summary>
		private void setLifterSpeed()
		{
			//Do not actuate the lift action if it is locked by the user.
			if (_isLifterLocked)
			{
				return;
			}
			
			//Lift and Lower the lifter only when it is within the limit (bounds checking required by AGX Dynamics)
			bool isAtMaxTravel = cons_lift.GetCurrentAngle(Constraint.ControllerType.Primary) > liftRangeController.Range.Max - endOfRunThresholdMeters;
			bool isAtMinTravel = cons_lift.GetCurrentAngle(Constraint.ControllerType.Primary) < liftRangeController.Range.Min + endOfRunThresholdMeters;


			// Any nonzero shift command holds the elevator and skips the lift command.
			if (Math.Abs(NormalizedShiftSpeedCmd) > 0)
			{
				//Don't allow ELEVATOR actuation while shifting forks with attachment
				LockElevator();
				return;
			}
			
			
			if (engineOn && ((NormalizedLifterSpeedCmd > 0 && !isAtMaxTravel)||(NormalizedLifterSpeedCmd < 0 && !isAtMinTravel)))
			{
				// Releases the position lock so the speed controller can move the joint. For
				// example, a command of 0.5 with a speed of 0.3 at full effectiveness gives 0.15.
				liftLockController.Enable = false;
				liftSpeedController.Enable = true;
				liftSpeedController.LockAtZeroSpeed = false;
				liftSpeedController.Speed = NormalizedLifterSpeedCmd * speedLift*HydraulicEffectiveness;
				lifterActive = true;
			}
			else
			{
				LockElevator();
			}
		}

		/// <summary>
		/// Same scheme as the lift, but the margin is converted from degrees to radians; 1 degree
		/// is about 0.01745.
		/// </summary>
		void SetTiltSpeed()
		{
			if (_isTiltLocked)
			{
				return;
			}
			bool isAtMaxTravel = cons_tilt.GetCurrentAngle(Constraint.ControllerType.Primary) >
			                     tiltRangeController.Range.Max - agxSWIG.degreesToRadians(endOfRunThresholdDegrees);
			bool isAtMinTravel = cons_tilt.GetCurrentAngle(Constraint.ControllerType.Primary) <
			                     tiltRangeController.Range.Min + agxSWIG.degreesToRadians(endOfRunThresholdDegrees);
			
			// Without engine power or with no usable command, the tilt is held where it is.
			if (engineOn && (NormalizedTiltSpeedCmd > 0 && !isAtMaxTravel || NormalizedTiltSpeedCmd < 0 && !isAtMinTravel))
			{
				tiltSpeedController.Speed = speedTilt * NormalizedTiltSpeedCmd*HydraulicEffectiveness;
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
		/// Does nothing when the user has locked the side joint or when there is none.
		/// </summary>
		void SetSideSpeed()
		{
			//Do not actuate the side action if it is locked by the user.
			if (_isSideLocked || cons_side == null)
			{
				return;
			}
			
			bool isAtMaxTravel = cons_side.GetCurrentAngle(Constraint.ControllerType.Primary) > sideRangeController.Range.Max - endOfRunThresholdMeters;
			bool isAtMinTravel = cons_side.GetCurrentAngle(Constraint.ControllerType.Primary) < sideRangeController.Range.Min + endOfRunThresholdMeters;

			if (engineOn && (NormalizedSideSpeedCmd > 0 && !isAtMaxTravel || NormalizedSideSpeedCmd < 0 && !isAtMinTravel))
			{
				sideSpeedController.Speed = speedSide * NormalizedSideSpeedCmd*HydraulicEffectiveness;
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
		/// Has no user lock flag, unlike the side shift; only a missing joint skips it.
		/// </summary>
		void SetShiftSpeed()
		{
			if (cons_shift != null)
			{
				bool isAtMaxTravel = cons_shift.GetCurrentAngle(Constraint.ControllerType.Primary) > shiftRangeController.Range.Max - endOfRunThresholdMeters;
				bool isAtMinTravel = cons_shift.GetCurrentAngle(Constraint.ControllerType.Primary) < shiftRangeController.Range.Min + endOfRunThresholdMeters;
				if (engineOn && (NormalizedShiftSpeedCmd > 0 && !isAtMaxTravel || NormalizedShiftSpeedCmd < 0 && !isAtMinTravel))
				{
					shiftSpeedController.Speed = speedShift * NormalizedShiftSpeedCmd*HydraulicEffectiveness;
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
		/// An index outside the list, or a missing list, falls into the catch and gives a
		/// separation of 0. Each fork gets half: 0.8 sets both lock positions to 0.4.
		/// </summary>
		public void SetForkSeparation(int _index)
		{
			_forkSeparation = 0;
			try
			{
				_forkSeparation = forkSeparationPositions[_index];
			}
			catch
			{
				_forkSeparation = 0;
			}
			
			leftForkLockController.Position = _forkSeparation / 2;
			rightForkLockController.Position = _forkSeparation / 2;
		}

		public float GetForkSeparation()
		{
			return _forkSeparation;
		}

		/// <summary>
		/// Unlocking only clears the flag; the side joint then moves again on the next OnUpdate.
		/// </summary>
		public void SetSideLocked(bool locked)
		{
			_isSideLocked = locked;
			if (locked)
			{
				LockSide();
			}
		}

		/// <summary>
		/// Unlocking only clears the flag. Motion resumes on the next OnUpdate if the engine is on.
		/// </summary>
		public void LockAnyMovement(bool islocked)
		{
			_isFullyLocked = islocked;
			if (!_isFullyLocked)
			{
				return;
			}
			LockSide();
			LockColumn();
			LockShift();
			LockElevator();
		}

		/// <summary>
		/// Holds the lift at its current position: the speed controller targets zero with
		/// LockAtZeroSpeed, and the lock controller takes the measured position.
		/// </summary>
		private void LockElevator()
		{
			liftSpeedController.Speed = 0;
			liftSpeedController.LockAtZeroSpeed = true;
			liftLockController.Position = (float) cons_lift.GetCurrentAngle(Constraint.ControllerType.Primary);
			liftLockController.Enable = true;
			liftSpeedController.Enable = true;
			lifterActive = false;
		}
		
		/// <summary>
		/// Same hold as LockElevator, applied to the tilt joint.
		/// </summary>
		private void LockColumn()
		{
			tiltSpeedController.Enable = true;
			tiltSpeedController.Speed = 0;
			tiltSpeedController.LockAtZeroSpeed = true;
			tiltLockController.Enable = true;
			tiltLockController.Position = (float) cons_tilt.GetCurrentAngle(Constraint.ControllerType.Primary);
			tilterActive = false;
		}
		
		/// <summary>
		/// Skipped when the side joint is absent.
		/// </summary>
		private void LockSide()
		{
			if (cons_side != null)
			{
				sideSpeedController.Enable = true;
				sideSpeedController.Speed = 0;
				sideSpeedController.LockAtZeroSpeed = true;
				sideLockController.Enable = true;
				sideLockController.Position = (float) cons_side.GetCurrentAngle(Constraint.ControllerType.Primary);
				siderActive = false;
			}
		}
		
		/// <summary>
		/// Skipped when the shift joint is absent.
		/// </summary>
		private void LockShift()
		{
			if (cons_shift != null)
			{
				shiftSpeedController.Enable = true;
				shiftSpeedController.Speed = 0;
				shiftSpeedController.LockAtZeroSpeed = true;
				shiftLockController.Enable = true;
				shiftLockController.Position = (float) cons_shift.GetCurrentAngle(Constraint.ControllerType.Primary);
				shifterActive = false;
			}
		}
		
		/// <summary>
		/// The shared builder is cleared first, so each call builds the text from scratch.
		/// </summary>
		public override string ToString()
		{
			_sb.Clear();
			if (!_init)
			{
				return "Not initialized";
			}
			
			_sb.Append("-- Lifter Info ---\n");
			_sb.Append($"Normalized Lift Speed Input: {NormalizedLifterSpeedCmd:F3}\n");
			_sb.Append($"Normalized Tilt Speed Input: {NormalizedTiltSpeedCmd:F3}\n");
			_sb.Append($"Normalized Shift Speed Input: {NormalizedShiftSpeedCmd:F3}\n");
			_sb.Append($"Normalized Side Speed Input: {NormalizedSideSpeedCmd:F3}\n");
			_sb.Append($"Normalized Lift Value: {NormalizedLiftValue:F3}\n");
			_sb.Append($"Hydraulic Effectiveness: {HydraulicEffectiveness:F3}\n");

			_sb.Append(" Lift\n");
			_sb.Append($"    Speed: {liftSpeedController.Speed:F3}\n");
			_sb.Append($"     Lift: {LiftValue:F3}\n");
			
			_sb.Append(" Side\n");
			_sb.Append($"    Speed Target: {sideSpeedController.Speed:F3}\n");
			_sb.Append($"    Value: {SideShiftValue:F3}\n");
			
			_sb.Append(" Tilt\n");
			_sb.Append($"    Speed Target: {tiltSpeedController.Speed:F3}\n");
			_sb.Append($"     Tilt: {TiltValue:F3}\n");
			
			_sb.Append(" Shift\n");
			_sb.Append($"    Speed Target: {shiftSpeedController.Speed:F3}\n");
			_sb.Append($"     Shift: {ForwardShiftValue:F3}\n");
			
			_sb.Append($"Mass Loaded: {MassLoaded:F3}\n");
					
			return _sb.ToString();
		}
		
		/// <summary>
		/// Also resets the filter's held value to 0 and restarts its pass count.
		/// </summary>
		public void SetMassSteps(int liftSteps)
		{
			_smoothing.Set(0, liftSteps);
		}

		public void SetMassEnable(bool liftEnableMassFilter)
		{
			_smoothing.Enabled = liftEnableMassFilter;
		}

		public void NotifyCollision(GameObject collisionSource, GeometryContact geometryContact, Tags[] tags)
		{
			OnForkCollision?.Invoke(collisionSource, geometryContact, tags);
		}
		
		public void NotifyTouchingGround(GameObject collisionSource)
		{
			IsTouchingGround = true;
			OnForkTouchingGround?.Invoke(collisionSource);
		}
		
		public void NotifyIsNotTouchingGround()
		{
			IsTouchingGround = false;
			OnForkIsNotTouchingGround?.Invoke();
		}

		private void SaveRanges()
		{
		}

		public void NotifyIsPalletLoaded(GameObject loadedPallet)
		{
			OnPalletLoad?.Invoke(loadedPallet);
		}
		
		public void NotifyIsPalletUnloaded(GameObject unloadedPallet)
      		{
      			OnPalletUnload?.Invoke(unloadedPallet);
      		}
		
		/// <summary>
		/// Step-hold filter. It returns the held value until its pass count reaches StepsInSeconds,
		/// then adopts the current input and starts counting again. The count rises at most once
		/// per second of Time.time. With 2 steps, a new mass therefore appears roughly every two
		/// seconds.
		/// </summary>
		private class BasicStepValueController
		{
			private float _initialValue;
			public bool Enabled;
			public int StepsInSeconds = 1;
			private int _currentPass;
			private float _lastTime;

			public BasicStepValueController(float initialValue,int steps)
			{
				Set(initialValue, steps);
			}

			public void Set(float initialValue,int steps)
			{
				_initialValue = initialValue;
				StepsInSeconds = steps;
				_currentPass = 0;
				_lastTime = 0;
			}

			public float Smooth(float val)
			{
				if (!Enabled)
				{
					return val;
				}

				
				// _lastTime starts at 0, so the first pass is counted once more than a second of
				// game time has passed.
				if (Time.time - _lastTime > 1)
				{
					_currentPass++;
					_lastTime = Time.time;
				}

				// If the count is not exactly equal to the step count, the held value is returned
				// and the input is dropped.
				if (_currentPass != StepsInSeconds)
				{
					return _initialValue;
				}

				_currentPass = 0;
				_initialValue = val;
				return val;
			}
		}
	}
}
