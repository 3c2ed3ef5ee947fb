/*
 * Holds a settable dead-man flag that other vehicle components read.
 */
using VehicleDynamics.ComponentBasedModel;

namespace VehicleDynamics
{
	public class DeadMan : BaseVehicleComponent, IDeadMan
	{
		public bool IsDead
		{
			get;
			set;
		}
	}
}
