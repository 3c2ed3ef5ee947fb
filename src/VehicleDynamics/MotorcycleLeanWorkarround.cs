/*
 * Balances and steers a two-wheeled vehicle in place of the controller's own balancing. Each
 * physics step it scales steering by speed, applies a torque that pulls the bike upright, steers
 * the rear wheel against the lean, and locks Z rotation while leaning. It moves LeanInput toward a
 * target built from seat sensors, an inclinometer and the camera's yaw. The component stays
 * disabled until SetVehiclePhysics has supplied the bike and its rigidbody.
 */
using System;
using EdyCommonTools;
using TellaDor.Services;
using UnityEngine;
using UnityEngine.Serialization;
using VehiclePhysics;
using Zenject;

namespace VehicleDynamics
{
	public class MotorcycleLeanWorkarround : MonoBehaviour, IVehicleReliant, IMotorcycleLean
	{
		[Serializable]
		public class WheelTurn
		{
			public int index;

			public float maxAngle;

			public float bias;

			public float cachedValue;

			public float GetSteerAngle(float speedNorm)
			{
				speedNorm = Mathf.Min(1f, speedNorm);
				cachedValue = BiasedRatio.BiasedLerpRaw(1f - speedNorm, bias) * maxAngle;
				return cachedValue;
			}
		}

		/// <summary>
		/// Divisor that turns speed into SpeedNorm and into the inputs for the speed-fraction
		/// curves.
		/// </summary>
		[SerializeField]
		private float maxSpeed = 33.333336f;

		public bool doConstraints = true;

		public float threshold = 0.1f;

		public bool doKeepVertical = true;

		public float keepVerticalFactor = 1f;

		public ForceMode mode = ForceMode.VelocityChange;

		public float maxSteerBackAngle = 7f;

		public float maxSteerFrontAngleForInclinationHelp = 10f;

		public float bodyInclinationMultiplier = 0.5f;

		public float headInclinationMultiplier = 0.5f;

		public float headPitchDeadzone = 10f;

		public float inclinationDeadzone = 0.1f;

		public float seatSensorLeanFactor = 1f;

		public int inputActionId;

		public float angularDrag = 5f;

		[FormerlySerializedAs("m_HandleBarCurve")]
		public AnimationCurve handlebarCurve;

		[FormerlySerializedAs("m_InclinationCurve")]
		public AnimationCurve inclinationCurve;

		public WheelTurn frontWheel;

		public WheelTurn rearWheel;

		private VPTwoWheelController motorcycle;

		private IVehicleInput input;

		private Rigidbody rb;

		private Transform cameraTransform;

		public float counterSteerMaxTurn;

		public float desiredInclination;

		public float desiredCounterSteerInclination;

		public float inclinometerLeanFactor;

		public bool counterSteering;

		private float handlebarSteer;

		private float steerRawValue;

		private float LeanRaw;

		public float LeanBasedOnSeatSensors
		{
			get;
			set;
		}

		public float LeanBasedOnInclinometer
		{
			get;
			set;
		}

		public float LeanInput
		{
			get;
			set;
		}

		public float BankAngle
		{
			get;
			private set;
		}

		public float SpeedNorm
		{
			get;
			private set;
		}

		public float MaxSpeed
		{
			get
			{
				return maxSpeed;
			}
			set
			{
				maxSpeed = value;
			}
		}

		public float SteerInput
		{
			set
			{
				steerRawValue = value;
			}
		}

		/// <summary>
		/// Disabled here and enabled again by SetVehiclePhysics, so FixedUpdate never runs without
		/// a motorcycle.
		/// </summary>
		private void Awake()
		{
			desiredCounterSteerInclination = 0f;
			base.enabled = false;
		}

		[Inject]
		private void Resolve(IAWSCameraService cameraService)
		{
			cameraService.OnServiceReady += OnServiceReady;
		}

		/// <summary>
		/// The camera transform arrives only when the camera service is ready. Until then,
		/// LeandBasedOnCamera leaves desiredInclination unchanged.
		/// </summary>
		private void OnServiceReady(IService service)
		{
			cameraTransform = ((IAWSCameraService)service).MainCamera.GetComponentInChildren<Camera>().transform;
		}

		public void SetVehicle(Vehicle vehicle)
		{
			input = vehicle.GetInteriorComponent<IVehicleInput>();
			SetVehiclePhysics(vehicle.VehicleBase);
		}

		/// <summary>
		/// The hard cast throws if the vehicle is not a VPTwoWheelController. The controller's own
		/// equilibrium and keep-vertical behaviour is switched off so that this torque is the only
		/// upright force. The rear wheel index comes from axle 1.
		/// </summary>
		public void SetVehiclePhysics(VehicleBase v)
		{
			motorcycle = (VPTwoWheelController)v;
			rb = motorcycle.cachedRigidbody;
			motorcycle.forceKeepVertical = false;
			motorcycle.equilibriumFactor = 0f;
			motorcycle.autoEquilibrium = false;
			rearWheel.index = motorcycle.GetWheelIndex(1, VehicleBase.WheelPos.Default);
			base.enabled = true;
		}

		/// <summary>
		/// The front steering uses the LeanInput from the previous step, because LeanInput is
		/// updated last. For example, with both lean factors at 1 and deltaTime 0.02, LeanInput
		/// moves at most 0.04 toward desiredInclination per step.
		/// </summary>
		public void FixedUpdate()
		{
			if (motorcycle.initialized)
			{
				UpdateFrontWheel();
				KeepVertical();
				float speed = motorcycle.speed;
				SpeedNorm = speed / maxSpeed;
				UpdateRearWheel();
				UpdateConstraints();
				LeandBasedOnCamera();
				UpdateAngularDrag();
				LeanInput = Mathf.MoveTowards(LeanInput, desiredInclination, Time.deltaTime * (inclinometerLeanFactor + seatSensorLeanFactor));
			}
		}

		/// <summary>
		/// The torque about the local forward axis is proportional to the negative roll.
		/// VelocityChange mode makes the correction independent of mass.
		/// </summary>
		private void KeepVertical()
		{
			BankAngle = QuaternionUtils.GetRoll(motorcycle.cachedTransform.localRotation);
			if (doKeepVertical)
			{
				rb.AddRelativeTorque((0f - keepVerticalFactor) * BankAngle * Vector3.forward, mode);
			}
		}

		/// <summary>
		/// Replaces all rigidbody constraints: while leaning beyond the threshold, only Z rotation
		/// is frozen; otherwise nothing is frozen.
		/// </summary>
		private void UpdateConstraints()
		{
			if (doConstraints)
			{
				if (Mathf.Abs(LeanInput) > threshold)
				{
					rb.constraints = RigidbodyConstraints.FreezeRotationZ;
				}
				else
				{
					rb.constraints = RigidbodyConstraints.None;
				}
			}
		}

		/// <summary>
		/// The target combines the weighted sensor lean after its deadzone filter with the head yaw
		/// from NormalizeAngle, each scaled by its own multiplier.
		/// </summary>
		private void LeandBasedOnCamera()
		{
			if (cameraTransform != null)
			{
				LeanRaw = LeanBasedOnInclinometer * inclinometerLeanFactor + LeanBasedOnSeatSensors * seatSensorLeanFactor;
				desiredInclination = FilteredLean(LeanRaw) * bodyInclinationMultiplier + NormalizeAngle(cameraTransform.localEulerAngles.y) * headInclinationMultiplier;
			}
		}

		private void UpdateAngularDrag()
		{
			rb.angularDrag = angularDrag;
		}

		/// <summary>
		/// The scaled value is stored back into steerRawValue, so the next step starts from it
		/// unless SteerInput is set again. The lean help is a fraction of maxSteerAngle: LeanInput
		/// 0.5 × 10 × curve 1 / 40 adds 0.125. The result goes to data slot (0, 0).
		/// </summary>
		private void UpdateFrontWheel()
		{
			float speed = motorcycle.speed;
			if (counterSteering || handlebarCurve.Evaluate(speed / maxSpeed) > 0f)
			{
				steerRawValue *= handlebarCurve.Evaluate(speed / maxSpeed);
			}
			else
			{
				steerRawValue = 0f;
			}
			float steerHelp = LeanInput * maxSteerFrontAngleForInclinationHelp * inclinationCurve.Evaluate(speed / maxSpeed) / motorcycle.maxSteerAngle;
			steerRawValue += steerHelp;
			SetData(0, 0, steerRawValue);
		}

		private void SetData(int channel, int id, float value)
		{
			motorcycle.data.Set(channel, id, Utils.Float2ODBII(value));
		}

		/// <summary>
		/// The rear wheel steers opposite to the lean. For example, LeanInput 0.5 × 7 × curve 1
		/// gives -3.5 degrees.
		/// </summary>
		private void UpdateRearWheel()
		{
			VehicleBase.WheelState wheelState = motorcycle.wheelState[rearWheel.index];
			float speed = motorcycle.speed;
			wheelState.steerAngle = (0f - LeanInput) * maxSteerBackAngle * inclinationCurve.Evaluate(speed / MaxSpeed);
		}

		/// <summary>
		/// Maps the yaw to the range -180 to 180 and removes the deadzone, then doubles it in
		/// radians and clamps it to ±1. For example, 25 degrees becomes 15 degrees, which is 0.262
		/// radians, giving 0.524; from about 38.6 degrees the result stays at 1.
		/// </summary>
		private float NormalizeAngle(float angle)
		{
			angle = Mathf.DeltaAngle(0f, angle);
			if (Mathf.Abs(angle) < headPitchDeadzone)
			{
				angle = 0f;
			}
			else
			{
				angle = ((!(angle < 0f)) ? (angle - headPitchDeadzone) : (angle + headPitchDeadzone));
			}
			angle *= (float)Math.PI / 180f;
			return Mathf.Clamp(Mathf.Atan2(Mathf.Sin(angle), Mathf.Cos(angle)) * 2f, -1f, 1f);
		}

		/// <summary>
		/// Input within ±inclinationDeadzone returns 0. Values beyond it are rescaled by
		/// MathUtils.Scale against the 0.5 bounds.
		/// </summary>
		private float FilteredLean(float _leanRaw)
		{
			if (_leanRaw > inclinationDeadzone)
			{
				return MathUtils.Scale(_leanRaw, inclinationDeadzone, 0.5f, 0f, 0.5f);
			}
			if (_leanRaw < 0f - inclinationDeadzone)
			{
				return MathUtils.Scale(_leanRaw, 0f - inclinationDeadzone, -0.5f, 0f, -0.5f);
			}
			return 0f;
		}
	}
}
