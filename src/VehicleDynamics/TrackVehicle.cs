/*
 * Tracked machine that runs without a real engine. Its vehicle hook registers an engineless
 * ignition, a FakeEngine, an engineless fuel tank, tracks, excavator, blade and ripper from the
 * CreateIf factories, and sensors. Update and Reposition forward to the fake engine, and the
 * driving limits are fixed values.
 */
using UnityEngine;
using VehicleDynamics.Components;
using VehicleDynamics.Sensor;

namespace VehicleDynamics
{
    public class TrackVehicle : Vehicle
    {
        /// <summary>
        /// Created in the vehicle hook; Update and Reposition assume that hook has already run.
        /// </summary>
        private FakeEngine engine;

        protected override void InitVehicleDependencyComponents()
        {
            base.InitVehicleDependencyComponents();
            IgnitionWithoutEngine ignitionController = new IgnitionWithoutEngine();
            AddInteriorComponent(typeof(IIgnitionController), ignitionController);
            InjectVehicle(ignitionController, false);

            engine = new FakeEngine(1.5f);
            AddInteriorComponent(typeof(IEngine), engine);
            InjectVehicle(engine, false);

            NoEngineFuelTank fuelTank = GetComponentInChildren<NoEngineFuelTank>(true);
            AddInteriorComponent(typeof(IFuelTank), fuelTank);
            InjectVehicle(fuelTank, false);

            Tracks tracks = new Tracks();
            AddInteriorComponent(typeof(ITracks), tracks);
            InjectVehicle(tracks, false);
            
            var excavator = Excavator.CreateIfExcavator(this);
            AddInteriorComponent(typeof(IExcavator), excavator);
            InjectVehicle(excavator, true);

            var machineryBlade = MachineryBlade.CreateIfMachineryBlade(this);
            AddInteriorComponent(typeof(IMachineryBlade), machineryBlade);

            var ripper = Ripper.CreateIfRipper(this);
            AddInteriorComponent(typeof(IRipper), ripper);

            SensorController sensorController = GetComponentInChildren<SensorController>(true);
            AddInteriorComponent(typeof(ISensorController), sensorController);
            InjectVehicle(sensorController, false);
        }

        void Update()
        {
            engine.Update();
        }

        public override void Reposition(Vector3 position, Quaternion rot)
        {
            base.Reposition(position, rot);
            // The fake engine is repositioned after the base has moved the vehicle.
            engine.Reposition();
        }
        
        /// <summary>
        /// Always 2 m of braking distance and a 1 km/h top speed, the same as the bulldozer.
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
