/*
 * Holds a settable emergency-stop flag that other vehicle components read.
 */
using VehicleDynamics.ComponentBasedModel;

namespace VehicleDynamics
{
	public class EmergencyStopDevice : BaseVehicleComponent, IEmergencyStop
	{
		public bool Stopped
		{
			get;
			set;
		}
	}
}
