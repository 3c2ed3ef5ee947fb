/*
 * Sets up a bulldozer on the shared Vehicle base by registering its parts in two initialization
 * hooks and reporting fixed driving limits. The physics hook builds an engine, takes the gearbox
 * assigned in the inspector and adds a bulldozer component. The vehicle hook adds ignition, fuel
 * tank, blade, ripper and sensors. Each override runs the base hook first, so the components the
 * base registers already exist.
 */
using UnityEngine;
using VehicleDynamics.Sensor;

namespace VehicleDynamics
{
    public class BulldozerVehicle : Vehicle
    {
        [SerializeField] private GearboxController gearboxController;

        protected override void InitVehiclePhysicsDependencyComponents()
        {
            base.InitVehiclePhysicsDependencyComponents();

            // Engine and gearbox are also passed to AddToInternalDependencies, while the bulldozer
            // component is only registered and injected.
            Engine engine = new Engine();
            AddInteriorComponent(typeof(IEngine), engine);
            AddToInternalDependencies(engine);
            InjectVehiclePhysics(engine, false);

            InjectVehiclePhysics(gearboxController, false);
            AddInteriorComponent(typeof(IGearbox), gearboxController);
            AddToInternalDependencies(gearboxController);

            Bulldozer bulldozer = new Bulldozer();
            AddInteriorComponent(typeof(IBulldozer), bulldozer);
            InjectVehiclePhysics(bulldozer, false);
        }

        protected override void InitVehicleDependencyComponents()
        {
            base.InitVehicleDependencyComponents();
            IgnitionController ignitionController = new IgnitionController();
            AddInteriorComponent(typeof(IIgnitionController), ignitionController);
            InjectVehicle(ignitionController, false);

            FuelTank fuelTank = GetComponentInChildren<FuelTank>(true);
            AddInteriorComponent(typeof(IFuelTank), fuelTank);
            InjectVehicle(fuelTank, false);

            var machineryBlade = MachineryBlade.CreateIfMachineryBlade(this);
            AddInteriorComponent(typeof(IMachineryBlade), machineryBlade);

            var ripper = Ripper.CreateIfRipper(this);
            AddInteriorComponent(typeof(IRipper), ripper);

            SensorController sensorController = GetComponentInChildren<SensorController>(true);
            AddInteriorComponent(typeof(ISensorController), sensorController);
            InjectVehicle(sensorController, false);
        }

        /// <summary>
        /// These are fixed values: the braking distance is always 2 m and the top speed 1 km/h,
        /// whatever the physics state.
        /// </summary>
        public override float TheoricalBrakingDistanceInMeters()
        {
            return 2f;
        }

        public override float MaxSpeedInKilometersPerHour()
        {
            return 1;
        }
    }
}
