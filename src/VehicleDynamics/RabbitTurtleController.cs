/*
 * Toggles a VPVehicleController between its captured differential gear ratio and that ratio
 * multiplied by turtleRatioModifier. OnModeChanged is raised only when the mode actually flips.
 * The rabbit ratio is read once in SetVehiclePhysics, so that call must happen while the
 * differential holds the rabbit ratio.
 */
using System;
using UnityEngine;
using VehiclePhysics;

namespace VehicleDynamics
{
	public class RabbitTurtleController : MonoBehaviour, IRabbitTurtleController, IVehiclePhysicsReliant
	{
		public bool IsTurtle => isTurtle;

		public bool IsRabbit => !isTurtle;

		public event Action OnModeChanged;

		public void SetVehiclePhysics(VehicleBase vehiclebase)
		{
			vehicleController = (VPVehicleController)vehiclebase;
			rabbitDifferentRatio = vehicleController.differential.gearRatio;
			isTurtle = false;
		}

		public void SetRabbitMode()
		{
			bool wasTurtle = isTurtle;
			isTurtle = false;
			vehicleController.differential.gearRatio = rabbitDifferentRatio;
			if (wasTurtle && this.OnModeChanged != null)
			{
				this.OnModeChanged();
			}
		}

		public void SetTurtleMode()
		{
			bool wasRabbit = IsRabbit;
			isTurtle = true;
			// The ratio is always recomputed from the stored base, so repeated calls do not
			// compound. With modifier 2, a base ratio of 4 becomes 8.
			vehicleController.differential.gearRatio = rabbitDifferentRatio * turtleRatioModifier;
			if (wasRabbit && this.OnModeChanged != null)
			{
				this.OnModeChanged();
			}
		}

		public void ToggleMode()
		{
			if (IsTurtle)
			{
				SetRabbitMode();
			}
			else
			{
				SetTurtleMode();
			}
		}

		[SerializeField]
		private float turtleRatioModifier = 2f;

		private float rabbitDifferentRatio;

		private bool isTurtle;

		private VPVehicleController vehicleController;
	}
}
