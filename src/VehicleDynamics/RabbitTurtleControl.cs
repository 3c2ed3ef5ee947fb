/*
 * Switches a VPVehicleController between a speed-limited turtle mode and an unlimited rabbit mode
 * through its speed limiter. SetVehiclePhysics starts in rabbit mode and converts turtleSpeedInKmH
 * in place, so after that call the field holds the converted value that is written to speedLimit.
 */
using UnityEngine;
using VehiclePhysics;

namespace VehicleDynamics
{
	public class RabbitTurtleControl : MonoBehaviour, IRabbitTurtleControl, IVehiclePhysicsReliant
	{
		public enum Mode
		{
			Turtle,
			Rabbit,
			/// <summary>
			/// Normal shares Rabbit's value, so the two compare equal and switching between them
			/// triggers nothing.
			/// </summary>
			Normal = Rabbit
		}

		private VPVehicleController vehicleController;

		public Mode CurrentMode { get; private set; }

		public void SetVehiclePhysics(VehicleBase vehiclebase)
		{
			vehicleController = (VPVehicleController)vehiclebase;
			CurrentMode = Mode.Rabbit;
			OnModeChanged();
			turtleSpeedInKmH /= Utils.MeterPerSecond2KilometerPerHour;
		}

		public void SetMode(Mode newMode)
		{
			// Requests are ignored while the engine is not working, and OnModeChanged runs only
			// when the mode actually differs.
			if (Utils.IsEngineWorking(vehicleController))
			{
				Mode currentMode = CurrentMode;
				CurrentMode = newMode;
				if (currentMode != CurrentMode)
				{
					OnModeChanged();
				}
			}
		}

		private void OnModeChanged()
		{
			if (CurrentMode == Mode.Turtle)
			{
				vehicleController.speedControl.speedLimiter = true;
				vehicleController.speedControl.speedLimit = turtleSpeedInKmH;
			}
			else
			{
				vehicleController.speedControl.speedLimiter = false;
			}
		}

		public float turtleSpeedInKmH = 25f;
	}
}
