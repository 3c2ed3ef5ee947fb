/*
 * Base for two-wheelers that builds their shared parts across three initialization hooks and
 * leaves the gearbox to subclasses. A kickstand is added first. The physics hook then adds
 * motorcycle aids, engine, fall-off generator, breakdown controller and inclinometer. The vehicle
 * hook adds ignition, fuel tank, maneuvers, sensors, lean control and offroad handling.
 * Repositioning also calls GetUp on the fall-off generator.
 */
using UnityEngine;
using VehicleDynamics.Breakdown;
using VehicleDynamics.Sensor;

namespace VehicleDynamics
{
	public class TwoWheelsVehicle : Vehicle
	{
		private Engine engine;
		private SensorController sensorController;
		private FuelTank fuelTank;
		private MotorcycleLeanWorkarround leanController;
		private Kickstand kickstand;
		private IgnitionController ignitionController;
		private ManeuverController maneuverController;
		private MotorcycleAidsController aids;
		private FallOffGenerator fallOffGenerator;
		private IBreakdownController breakDownController;

        protected override void InitComponentsWithoutDependencies()
        {
			base.InitComponentsWithoutDependencies();
			// The kickstand is only built and registered; it receives neither the physics vehicle
			// nor the vehicle.
			kickstand = new Kickstand();
			AddInteriorComponent(typeof(IKickstand), kickstand);
		}

        protected override void InitVehiclePhysicsDependencyComponents()
		{
			base.InitVehiclePhysicsDependencyComponents();

			this.aids = new MotorcycleAidsController();
			AddInteriorComponent(typeof(IAids), aids);
			InjectVehiclePhysics(aids, false);

			this.engine = new Engine();
			AddInteriorComponent(typeof(IEngine), engine);
			AddToInternalDependencies(engine);
			InjectVehiclePhysics(engine, false);

			fallOffGenerator = GetComponentInChildren<FallOffGenerator>(true);
			AddInteriorComponent(typeof(IFallOff), fallOffGenerator);
			InjectVehiclePhysics(fallOffGenerator, false);

			// Init is reached through a cast, so the child found under IBreakdownController must
			// derive from BaseBreakdownController.
			breakDownController = GetComponentInChildren<IBreakdownController>(true);
			AddInteriorComponent(typeof(IBreakdownController), breakDownController);
			((BaseBreakdownController)breakDownController).Init();

			InclinometerController inclinometerController = GetComponentInChildren<InclinometerController>(true);
			AddInteriorComponent(typeof(IInclinometer), inclinometerController);
			InjectVehiclePhysics(inclinometerController, false);
		}

		protected override void InitVehicleDependencyComponents()
		{
			base.InitVehicleDependencyComponents();

			ignitionController = new IgnitionController();
			AddInteriorComponent(typeof(IIgnitionController), ignitionController);
			InjectVehicle(ignitionController, false);

			fuelTank = GetComponentInChildren<FuelTank>(true);
			AddInteriorComponent(typeof(IFuelTank), fuelTank);
			InjectVehicle(fuelTank, true);

			maneuverController = GetComponentInChildren<ManeuverController>(true);
			AddInteriorComponent(typeof(IManeuver), maneuverController);
			InjectVehicle(maneuverController, false);

			sensorController = GetComponentInChildren<SensorController>(true);
			AddInteriorComponent(typeof(ISensorController), sensorController);
			InjectVehicle(sensorController, false);

			leanController = GetComponentInChildren<MotorcycleLeanWorkarround>(true);
			AddInteriorComponent(typeof(IMotorcycleLean), leanController);
			InjectVehicle(leanController, false);

			OffroadController offroadController = GetComponentInChildren<OffroadController>(true);
			AddInteriorComponent(typeof(IOffroad), offroadController);
			InjectVehicle(offroadController, false);
		}

		public override void Reposition(Vector3 position, Quaternion rot)
		{
			base.Reposition(position, rot);
			// The fall-off generator is found in the physics hook, and GetUp runs after the base
			// has moved the vehicle.
			fallOffGenerator.GetUp();
		}

		/// <summary>
		/// The braking distance is recomputed from the physics vehicle on each call, while the top
		/// speed is a fixed 50 km/h.
		/// </summary>
		public override float TheoricalBrakingDistanceInMeters()
        {
			return Utils.TheoricalBrakingDistanceInMeters(vehicleBase);
        }

        public override float MaxSpeedInKilometersPerHour()
        {
			return 50f;
		}
    }
}
