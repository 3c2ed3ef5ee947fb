/*
 * Each update, applies dead-man and emergency-stop safety. When either one is active, it locks the
 * lifter and opens the clutch. Only the emergency stop disables the powertrain.
 */
using UnityEngine;
using VehicleDynamics.ComponentBasedModel;

namespace VehicleDynamics
{
	[RequireComponent(typeof(IEmergencyStop))]
	[RequireComponent(typeof(IDeadMan))]
	public class LFEngineActuator : BaseVehicleComponent, IEngineActuator
	{
		private IDeadMan _deadMan;

		private IEmergencyStop _emergencyStop;

		private ILifter _lifter;

		private IClutch _clutch;

		private IEngineExtended _powerTrain;

		public override void InjectDependencies(IContainer container)
		{
			base.InjectDependencies(container);
			_deadMan = container.GetVehicleComponent<IDeadMan>();
			_emergencyStop = container.GetVehicleComponent<IEmergencyStop>();
			_lifter = container.GetVehicleComponent<ILifter>();
			_clutch = container.GetVehicleComponent<IClutch>();
			_powerTrain = container.GetVehicleComponent<IEngineExtended>();
		}

		public override void OnUpdate()
		{
			base.OnUpdate();
			_lifter.LockAnyMovement(IsDeadOrStopped());
			// A clutch of 0 means no drive; it returns to 1 as soon as both flags clear.
			_clutch.NormalizedClutch = (IsDeadOrStopped() ? 0f : 1f);
			// The dead-man flag alone leaves the powertrain enabled.
			_powerTrain.PowerTrainEnabled = !_emergencyStop.Stopped;
		}

		private bool IsDeadOrStopped()
		{
			return _deadMan.IsDead || _emergencyStop.Stopped;
		}
	}
}
