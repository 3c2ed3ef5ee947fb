/*
 * Simulates an engine that tracks only whether it is running and a smoothed RPM: holding ignition
 * at Ignite raises a filtered pulse that starts it, and ignition Off or a zero fuel ratio stops
 * it. RPM follows the larger absolute track input between MinRpm and MaxRpm, while torque, power
 * and stalling are fixed. SetVehicle must run before Update or Rpm, since both read the
 * controllers it stores.
 */
using UnityEngine;
using VehiclePhysics.Specialized;
using VehiclePhysics;

namespace VehicleDynamics{

	public class FakeEngine : IEngine, IVehicleReliant
	{

		private IIgnitionController ignitionController;
		private VPTrackedVehicleController tvController;
		private bool isEngineWorking;
		private float fuelRatio;
		private FilteredSignalEdge ignitionSignalEdge;
		private float rpm;
		private float throttle;

		public float GetEngineFuelRate(){
			return 1.0f;
		}
		public bool CanStall { get => false; set { } }

		public FakeEngine(float timeToIgnite)
		{
			// The ignition edge filter is built from timeToIgnite; the parameterless constructor
			// passes 1.5.
			ignitionSignalEdge = new FilteredSignalEdge(timeToIgnite, 0.1f);
			fuelRatio = 1.0f;
		}

		public FakeEngine() : this(1.5f)
		{
			
		}

		public void Update()
		{
			ignitionSignalEdge.Update(ignitionController.Status.Equals(IgnitionState.Ignite));
			// A start needs both the filtered ignition pulse and a positive fuel ratio; otherwise
			// the state changes only when ignition is Off.
			if (ignitionSignalEdge.HighPulse && fuelRatio > 0.0f)
			{
				isEngineWorking = true;
			}
			else if (ignitionController.Status == IgnitionState.Off)
			{
				isEngineWorking = false;
			}
		}

		public void Reposition()
		{
			isEngineWorking = false;
		}

		public void BlockFuelFlow(bool isBlocked)
		{
			
		}

		public void SetFuelRatio(float ratio)
		{
			fuelRatio = ratio;
			if (Mathf.Approximately(ratio, 0.0f))
			{
				isEngineWorking = false;
			}
		}

		public float Rpm()
		{
			// Each call moves rpm a deltaTime fraction of the gap, e.g. 2% at 0.02 s, so the
			// smoothing speed depends on how often Rpm is called.
			rpm = Mathf.Lerp(rpm, (isEngineWorking ? InterpolateRPM() : 0.0f), Time.deltaTime);
			return rpm;
		}

		private float InterpolateRPM()
		{
			throttle = Mathf.Max(Mathf.Abs(tvController.leftTrackInput), Mathf.Abs(tvController.rightTrackInput));
			// Worked example: a throttle of 0.5 maps to (2500 − 1000) × 0.5 + 1000 = 1750 RPM.
			return (MaxRpm - MinRpm) * throttle + MinRpm;
		}

		public float IdleRpm => 1000.0f;
		public float MinRpm => 1000.0f;
		public float MaxRpm => 2500.0f;

		public float Torque()
		{
			return 0.0f;
		}

		public float Power()
		{
			return 0.0f;
		}

		public bool IsStalled()
		{
			return false;
		}

		public bool IsWorking()
		{
			return isEngineWorking;
		}

		public void SetVehicle(Vehicle vehicle)
		{
			tvController = vehicle.VehicleBase as VPTrackedVehicleController;
			ignitionController = vehicle.GetInteriorComponent<IIgnitionController>();
		}
	}
}
