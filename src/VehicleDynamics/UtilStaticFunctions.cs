/*
 * Converts between enums by casting their integer values, so the member order of each pair must
 * match.
 */
using VehiclePhysics;

namespace VehicleDynamics
{
	public static class SleepCriteriaExtension
	{
		public static SleepCriteria Translate2SleepCriteria(this VehicleBase.VehicleSleepCriteria me)
		{
			return (SleepCriteria)me;
		}
	}

	public static class WheelPositionExtension
	{
		public static VehicleBase.WheelPos Translate2VehicleBaseWheelPos(this WheelPosition me)
		{
			return (VehicleBase.WheelPos)me;
		}
	}
}
