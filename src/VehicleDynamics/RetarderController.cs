/*
 * Each frame writes an effective retarder level into the vehicle's input data channel. The value
 * is the level set on the brakes, or zero while throttle, gear 0 or a pressed clutch rules it out.
 * If the gearbox starts out not requiring throttle for automatic upshifts, later changes of the
 * brake-side level also switch that gearbox setting. SetVehicle must run before Update, which
 * reads every cached reference.
 */
using UnityEngine;
using VehiclePhysics;

namespace VehicleDynamics
{
	public class RetarderController : MonoBehaviour, IRetarderController, IVehicleReliant
	{
		private VehicleBase vehicle;

		private IVehicleInput input;

		private IGearbox gearboxController;

		private IVehicleBrakes vehicleBrakes;

		private float throttle;

		private float clutch;

		private int gear;

		private int currentRetarderLevel;

		private bool _checkRetarderWithGearbox;

		public void SetVehicle(Vehicle v)
		{
			input = v.GetInteriorComponent<IVehicleInput>();
			gearboxController = v.GetInteriorComponent<IGearbox>();
			vehicleBrakes = v.GetInteriorComponent<IVehicleBrakes>();
			vehicle = v.VehicleBase;
			if (!gearboxController.AutomaticGearUpRequiresThrottle)
			{
				_checkRetarderWithGearbox = true;
			}
		}

		public void Update()
		{
			throttle = input.Throttle();
			clutch = input.ClutchPedal();
			gear = gearboxController.Gear();
			RealRetarderLevel = vehicleBrakes.RetarderLevel();
			// The filtered value goes to the data channel, while RealRetarderLevel keeps the
			// unfiltered brake-side level.
			vehicle.data.Set(Channel.Input, 8, RetarderValue(RealRetarderLevel, throttle, clutch, gear));
			// currentRetarderLevel starts at 0, so a level of 0 on the first frame triggers no
			// check. The gearbox flag keeps its setting until the level first changes.
			if (_checkRetarderWithGearbox && currentRetarderLevel != RealRetarderLevel)
			{
				currentRetarderLevel = RealRetarderLevel;
				CheckAutomaticGearUpRequiresThrottle();
			}
		}

		private int RetarderValue(int retarderLevel, float throttle, float clutch, int gear)
		{
			// Throttle above 0.1, gear 0 or clutch above 0.5 cancels retarding. For example, level
			// 3 with throttle 0.05, gear 2 and clutch 0 passes through as 3, while the same inputs
			// with clutch 0.6 give 0.
			if (throttle > 0.1f || gear == 0 || clutch > 0.5f)
			{
				return 0;
			}
			return retarderLevel;
		}

		public int RealRetarderLevel { get; set; }

		private void CheckAutomaticGearUpRequiresThrottle()
		{
			// Levels 4 and 5 make automatic upshifts require throttle; every other level clears
			// that requirement.
			if (RealRetarderLevel == 4 || RealRetarderLevel == 5)
			{
				gearboxController.AutomaticGearUpRequiresThrottle = true;
			}
			else
			{
				gearboxController.AutomaticGearUpRequiresThrottle = false;
			}
		}
	}
}
