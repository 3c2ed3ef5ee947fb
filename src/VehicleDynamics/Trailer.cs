/*
 * Towed vehicle that adds aids, a rollover generator, doors and cargo-driven suspension, and takes
 * its driving limits from the vehicle ahead of it.
 */
using UnityEngine;

namespace VehicleDynamics
{
	public class Trailer : Vehicle
	{
		[SerializeField] protected DoorCollection doors = null;
		[SerializeField] private SuspensionModifier suspensionModifier = null;
		private AidsController aids = null;
		private RolloverGenerator rolloverGenerator;
		
		protected override void InitVehiclePhysicsDependencyComponents()
		{
			base.InitVehiclePhysicsDependencyComponents();
			this.aids = new AidsController();
			InjectVehiclePhysics(aids, false);
			AddInteriorComponent(typeof(IAids), aids);

			rolloverGenerator = GetComponentInChildren<RolloverGenerator>(true);
			// The rollover generator is only injected, not registered as an interior component.
			InjectVehiclePhysics(rolloverGenerator, true);
		}

		protected override void InitVehicleDependencyComponents()
		{
			base.InitVehicleDependencyComponents();

			AddInteriorComponent(typeof(IDoorCollection), doors);
			InjectVehicle(doors, false);

			if (cargoManager != null)
			{
				suspensionModifier.Setup(VehicleBase, cargoManager);
			}
		}
		
		/// <summary>
		/// Both limits are read from vehicleAhead, so a vehicle ahead must be set before they are
		/// asked for.
		/// </summary>
		public override float TheoricalBrakingDistanceInMeters()
        {
			return vehicleAhead.TheoricalBrakingDistanceInMeters();
        }

        public override float MaxSpeedInKilometersPerHour()
        {
			return vehicleAhead.MaxSpeedInKilometersPerHour();
        }

        /// <summary>
        /// Replaces the base Reposition without calling it: only the cargo is moved, and only when
        /// a cargo manager exists.
        /// </summary>
        public override void Reposition(Vector3 position, Quaternion rot)
        {
			if (cargoManager != null)
			{
				cargoManager.Reposition(position, rot);
			}
		}
	}
}
