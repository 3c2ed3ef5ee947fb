/*
 * Sets integer left and right track inputs on a VPTrackedVehicleController and keeps the gated
 * values readable. Each input is replaced with 0 while the engine is not working. SetVehicle casts
 * the vehicle base, so it needs a tracked vehicle and must run before any input is set.
 */
using VehiclePhysics.Specialized;

namespace VehicleDynamics
{
	public class Tracks : IVehicleReliant, ITracks
	{
		public int LeftTrack { get; private set; }

		public int RightTrack { get; private set; }

		public void SetLeftTrackInput(int input)
		{
			LeftTrack = (IsOn() ? input : 0);
			trackVehicleController.leftTrackInput = LeftTrack;
		}

		public void SetRightTrackInput(int input)
		{
			RightTrack = (IsOn() ? input : 0);
			trackVehicleController.rightTrackInput = RightTrack;
		}

		private bool IsOn()
		{
			return engine.IsWorking();
		}

		public void SetVehicle(Vehicle vehicle)
		{
			trackVehicleController = (VPTrackedVehicleController)vehicle.VehicleBase;
			engine = vehicle.GetInteriorComponent<IEngine>();
		}

		private VPTrackedVehicleController trackVehicleController;

		private IEngine engine;
	}
}
