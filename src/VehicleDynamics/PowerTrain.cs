/*
 * Simulates the engine and gearbox as serializable data stepped by OnUpdate. It starts or stops
 * the engine from ignition and fuel, looks up the maximum torque and the gear ratio for the
 * current gear, and works out the rpm from wheel speed and throttle as weighted by the clutch.
 * From these it produces engine torque and output torque. Fuel blocking and the fuel ratio feed
 * the hasFuel check that keeps the engine running.
 */
using System.Collections.Generic;
using UnityEngine;

namespace VehicleDynamics
{
	[System.Serializable]
	public class PowerTrain
	{
		[Header("Configuration")]
		public AnimationCurve GearsRatios;

		public List<AnimationCurve> TorqueCurves;

		public float GearRatio = 2.66f;

		public float TransmissionEfficiency = 1f;

		public float MaxRPM = 1600f;

		public float IdleRPM = 300f;

		public float nominalRPM = 2700f;

		public float nominalFuelConsumption = 0.94f;

		[SerializeField]
		[Tooltip("Multiplies the normalized RPMs as a measure of normalized engine vibration")]
		private float vibrationRPMFactor = 1f;

		public double internalLossTorque = 500.0;

		[Tooltip("Powertrain enabled gets throttle input and provides output torque")]
		public bool PowerTrainEnabled = true;

		[SerializeField]
		public bool IgnitionCmd;

		public bool IgnitionEnabled;

		private bool EngineRunning;

		public float engineTemperature = 90f;

		public float refrigerantTemperature = 90f;

		[Header("Inputs")]
		public int gear;

		[Range(0f, 1f)]
		public float Throttle;

		[Tooltip("0 = no power transmission between engine and wheels (clutch pedal pushed)")]
		public float ClutchEngaged;

		[Header("Outputs")]
		public float EngineRpm;

		public float EngineTorque;

		public float MaxTorque;

		public float OutputTorque;

		public float FuelRatio = 1f;

		[Header("Managed inputs")]
		public float OutputRpm;

		public bool FuelBlocked;

		public int isEngaged = 1;

		public float rpmFromWheels;

		public float rpmFromThrottle;

		public bool IsRunning
		{
			get
			{
				return EngineRunning;
			}
		}

		public float normalizedVibration
		{
			get
			{
				if (IsRunning)
				{
					return vibrationRPMFactor * normalizedRPM;
				}
				return 0f;
			}
		}

		private bool hasFuel
		{
			get
			{
				return !FuelBlocked && FuelRatio > 0f && PowerTrainEnabled && IgnitionEnabled;
			}
		}

		private float normalizedRPM
		{
			get
			{
				return EngineRpm / MaxRPM;
			}
		}

		/// <summary>
		/// The engine starts only when IgnitionCmd is set, but it stops only when ignition or fuel
		/// is lost. Clearing IgnitionCmd alone leaves it running.
		/// </summary>
		public void OnUpdate()
		{
			if (!EngineRunning && IgnitionEnabled && IgnitionCmd && hasFuel)
			{
				EngineRunning = true;
			}
			if (EngineRunning && (!IgnitionEnabled || !hasFuel))
			{
				EngineRunning = false;
			}
			// The curve is read at rpm/1000 and scaled by 1000. For an out-of-range gear the
			// torque drops to 0, but GearRatio keeps its previous value.
			if (gear >= 0 && gear < TorqueCurves.Count)
			{
				MaxTorque = TorqueCurves[gear].Evaluate(EngineRpm / 1000f) * 1000f;
				GearRatio = GearsRatios.Evaluate(gear);
			}
			else
			{
				MaxTorque = 0f;
			}
			// A ratio within ±0.1 counts as neutral and forces the clutch to 0, so no wheel rpm or
			// output torque passes through.
			if (GearRatio <= 0.1 && GearRatio >= -0.1)
			{
				isEngaged = 0;
				ClutchEngaged = 0f;
			}
			else
			{
				isEngaged = 1;
			}
			// Worked example with the clutch at 1: 200 output rpm × 2.66 gives 532 rpm and the
			// throttle adds nothing. With the clutch at 0, throttle 0.5 gives 800 rpm. The running
			// rpm is clamped between 300 and 1600 with the defaults.
			rpmFromWheels = Mathf.Abs(OutputRpm * GearRatio) * TransmissionEfficiency * ClutchEngaged;
			if (EngineRunning)
			{
				rpmFromThrottle = Throttle * MaxRPM;
				EngineRpm = Mathf.Clamp(rpmFromWheels + rpmFromThrottle * (1f - ClutchEngaged), IdleRPM, MaxRPM);
				engineTemperature = 90f;
				refrigerantTemperature = engineTemperature - 10f;
			}
			else
			{
				// A stopped engine drops the throttle, so EngineTorque and OutputTorque fall to 0.
				// Its rpm comes only from the wheels.
				Throttle = 0f;
				EngineRpm = Mathf.Clamp(rpmFromWheels, 0f, MaxRPM);
				engineTemperature = 15f;
				refrigerantTemperature = 15f;
			}
			EngineRpm = Mathf.Floor(EngineRpm);
			EngineTorque = MaxTorque * Throttle;
			OutputTorque = EngineTorque * ClutchEngaged * GearRatio * TransmissionEfficiency;
		}

		public void BlockFuelFlow(bool isBlocked)
		{
			FuelBlocked = isBlocked;
		}

		/// <summary>
		/// Ignored while fuel is blocked, so the ratio stays where it was.
		/// </summary>
		public void SetFuelRatio(float ratio)
		{
			if (!FuelBlocked)
			{
				FuelRatio = Mathf.Clamp01(ratio);
			}
		}

		/// <summary>
		/// Scales linearly with rpm: 1350 / 2700 × 0.94 gives 0.47.
		/// </summary>
		public float getFuelRate()
		{
			if (IsRunning)
			{
				return EngineRpm / nominalRPM * nominalFuelConsumption;
			}
			return 0f;
		}
	}
}
