/*
 * Assembles a general road or work vehicle from scene, inspector and newly built components,
 * registering each under its interface across three initialization hooks and then driving some of
 * them each frame. The physics hook caches the VPVehicleController and computes the top speed. It
 * then wires the gearbox, preselector, engine, aids, speed control, rabbit/turtle controls, snow
 * plow, breakdown and inclinometer. The vehicle hook adds cargo suspension, ignition, fuel, the
 * CreateIf machinery, sensors, doors and assists. Update then advances the preselector, adjusts
 * the physics sleep criteria and advances the engine, so the hooks must have run before the first
 * frame.
 */
using UnityEngine;
using VehicleDynamics.Breakdown;
using VehicleDynamics.Components;
using VehicleDynamics.Sensor;
using VehiclePhysics;
using Zenject;
using VehicleDynamics.ComponentBasedModel;
using Input = VehiclePhysics.Input;

namespace VehicleDynamics
{
	public class MotorVehicle : Vehicle
	{
		[SerializeField] protected DoorCollection doors = null;
		[SerializeField] private GearboxController gearboxController = null;
		[SerializeField] private SuspensionModifier suspensionModifier = null;
		[SerializeField] private FifthWheel fifthWheel = null;
		[SerializeField] private GearPreselector gearPreselector = null;

		/// <summary>
		/// Computed once in the physics hook; MaxSpeedInKilometersPerHour returns it without
		/// recomputing.
		/// </summary>
		private float maxSpeedInKmPerHour;
		private float theoricalBrakingDistanceInMeters;
		private SensorController sensorController;
		private AidsController aids;
		private FuelTank fuelTank;
		private SpeedControlDevice speedControl;
		private RabbitTurtleController rabbitTurtleControl;
		private IgnitionController ignitionController;
		private SnowPlow snowPlowController;
		private WheelLoader wheelLoaderController;
		private Dumper dumperController;
		private Excavator excavatorController;
		private BackhoeLoader backhoeLoaderController;
		private Engine engine;
		private TransferController transferController;
		private IStabilizers stabilizersController;
		private RetarderController retarderController;
		private IBreakdownController breakDownController;
		/// <summary>
		/// Filled by Zenject, and it must be set before the physics hook, which hands it to the
		/// gearbox.
		/// </summary>
		[Inject] private TellaDor.Services.ICoroutineService coroutineService; 
        private VPVehicleController vehicleController;
		private BrakeAssistantDevice brakeAssistant;

		/// <summary>
		/// Recomputed from the controller on every call and stored in the field, so the field holds
		/// the last requested value.
		/// </summary>
		public override float TheoricalBrakingDistanceInMeters()
		{
			theoricalBrakingDistanceInMeters = Utils.TheoricalBrakingDistanceInMeters(vehicleController);
			return theoricalBrakingDistanceInMeters;
		}

		public override float MaxSpeedInKilometersPerHour()
		{
			return maxSpeedInKmPerHour;
		}

        /// <summary>
        /// The fifth wheel comes from the inspector and the fork from any child, inactive ones
        /// included; each is registered as found, null included.
        /// </summary>
        protected override void InitComponentsWithoutDependencies()
        {
			base.InitComponentsWithoutDependencies();
			AddInteriorComponent(typeof(IFifthWheel), fifthWheel);
			
			Fork fork = GetComponentInChildren<Fork>(true);
			AddInteriorComponent(typeof(IFork), fork);
		}

        protected override void InitVehiclePhysicsDependencyComponents()
		{
			base.InitVehiclePhysicsDependencyComponents();
			// The cast throws if the physics vehicle is not a VPVehicleController; the braking
			// distance and the top speed both read this field.
			vehicleController = (VPVehicleController)this.vehicleBase;
			maxSpeedInKmPerHour = Utils.MaxSpeedInKmPerHour(vehicleController);

			InjectVehiclePhysics(gearboxController, false);
			AddInteriorComponent(typeof(IGearbox), gearboxController);
			AddToInternalDependencies(gearboxController);
			// ResolveDependencies runs only after the gearbox has been injected and registered,
			// and it receives the injected coroutine service.
			gearboxController.ResolveDependencies(coroutineService);

			InjectVehiclePhysics(gearPreselector, false);
			AddInteriorComponent(typeof(IGearPreselector), gearPreselector);

			this.engine = new Engine();
			AddInteriorComponent(typeof(IEngine), engine);
			AddToInternalDependencies(engine);
			InjectVehiclePhysics(engine, false);

            // A Chains component on this object selects the pickup aid controller, otherwise the
            // standard one is built. Either way exactly one object is registered under IAids, and
            // only the standard one is kept in the aids field.
            if (GetComponent<Chains>())
            {
				PickupAidsController pickupAid = new PickupAidsController();
				AddInteriorComponent(typeof(IAids), pickupAid);
				InjectVehiclePhysics(pickupAid, false);
            }
            else
            {
				this.aids = new AidsController();
				AddInteriorComponent(typeof(IAids), aids);
				InjectVehiclePhysics(aids, false);
			}

			SpeedControlDevice speedControl = GetComponentInChildren<SpeedControlDevice>(true);
			AddInteriorComponent(typeof(ISpeedControlDevice), speedControl);
			InjectVehiclePhysics(speedControl, true);
			this.speedControl = speedControl;

			RabbitTurtleController rabbitTurtleControl = GetComponentInChildren<RabbitTurtleController>(true);
			AddInteriorComponent(typeof(IRabbitTurtleController), rabbitTurtleControl);
			InjectVehiclePhysics(rabbitTurtleControl, true);
			this.rabbitTurtleControl = rabbitTurtleControl;

			RabbitTurtleControl rabbitTurtleModeControl = GetComponentInChildren<RabbitTurtleControl>(true);
			AddInteriorComponent(typeof(IRabbitTurtleControl), rabbitTurtleModeControl);
			InjectVehiclePhysics(rabbitTurtleModeControl, true);

			SnowPlow snowPlowController = GetComponentInChildren<SnowPlow>(true);
            AddInteriorComponent(typeof(ISnowPlow), snowPlowController);
			InjectVehiclePhysics(snowPlowController, true);
			this.snowPlowController = snowPlowController;

			// The controller is looked up by interface but cast to BaseBreakdownController to call
			// Init, so the child found must derive from that class.
			breakDownController = GetComponentInChildren<IBreakdownController>(true);
			AddInteriorComponent(typeof(IBreakdownController), breakDownController);
			((BaseBreakdownController)breakDownController).Init();

			InclinometerController inclinometerController = GetComponentInChildren<InclinometerController>(true);
			AddInteriorComponent(typeof(IInclinometer), inclinometerController);
			InjectVehiclePhysics(inclinometerController, true);
		} 

		protected override void InitVehicleDependencyComponents()
		{
			base.InitVehicleDependencyComponents();
	
			// The suspension modifier is tied to this vehicle's own cargo only when a cargo
			// manager exists. SetVehicleBehind can set it up again with a towed vehicle's cargo.
			if (cargoManager != null)
			{
				suspensionModifier.Setup(VehicleBase, cargoManager);
			}

			ignitionController = new IgnitionController();
			AddInteriorComponent(typeof(IIgnitionController), ignitionController);
			AddToInternalDependencies(ignitionController);
			InjectVehicle(ignitionController, false);

			fuelTank = GetComponentInChildren<FuelTank>(true);
			AddInteriorComponent(typeof(IFuelTank), fuelTank);
			InjectVehicle(fuelTank, false);

			wheelLoaderController = WheelLoader.CreateIfWheelLoader(this);
			AddInteriorComponent(typeof(IWheelLoader), wheelLoaderController);

			dumperController = Dumper.CreateIfDumper(this);
			AddInteriorComponent(typeof(IDumper), dumperController);

			excavatorController = Excavator.CreateIfExcavator(this);
			// Only the excavator is null-checked, and it is given this vehicle before
			// registration; the other CreateIf results are registered as returned.
			if (excavatorController != null)
			{
				excavatorController.SetVehicle(this);
				AddInteriorComponent(typeof(IExcavator), excavatorController);
			}

			backhoeLoaderController = BackhoeLoader.CreateIfBackhoeLoader(this);
			AddInteriorComponent(typeof(IBackhoeLoader), backhoeLoaderController);

			transferController = TransferController.CreateIfPickup(this);
			AddInteriorComponent(typeof(ITransfer), transferController);

			stabilizersController = Stabilizers.CreateIfVehicleHasStabilizers(this);
			AddInteriorComponent(typeof(IStabilizers), stabilizersController);

			sensorController = GetComponentInChildren<SensorController>(true);
			AddInteriorComponent(typeof(ISensorController), sensorController);
			InjectVehicle(sensorController, false);

			RampControl rampControl = GetComponentInChildren<RampControl>(true);
			AddInteriorComponent(typeof(IRampControl), rampControl);
			InjectVehicle(rampControl, true);

			retarderController = GetComponentInChildren<RetarderController>(true);
			// The retarder is optional: when no child has one, IRetarderController stays
			// unregistered.
			if (retarderController.IsNotNull())
			{
				AddInteriorComponent(typeof(IRetarderController), retarderController);
				InjectVehicle(retarderController, false);
            }

			AddInteriorComponent(typeof(IDoorCollection), doors);
			InjectVehicle(doors, false);

			OffroadController offroadController = GetComponentInChildren<OffroadController>(true);
			AddInteriorComponent(typeof(IOffroad), offroadController);
			InjectVehicle(offroadController, true);

			brakeAssistant = GetComponentInChildren<BrakeAssistantDevice>(true);
			AddInteriorComponent(typeof(IBrakeAssistantDevice), brakeAssistant);
			InjectVehicle(brakeAssistant, true);

		}

		/// <summary>
		/// After the base link is made, a vehicle behind that exposes ICargo has its cargo passed
		/// to the suspension modifier. Without cargo the modifier is left as it was.
		/// </summary>
		public override void SetVehicleBehind(Vehicle v)
		{
			base.SetVehicleBehind(v);

			ICargo cargo = v.GetInteriorComponent<ICargo>();
			if (cargo != null)
			{
				suspensionModifier.Setup(vehicleBase, cargo);
			}
		}

        /// <summary>
        /// Runs every frame in this order: preselector, sleep criteria, engine. The fields it uses
        /// are set in the initialization hooks.
        /// </summary>
        private void Update()
        {
			gearPreselector.Update();
			SleepWheelPatch();
            engine.Update();
		}

        /// <summary>
        /// Picks the physics sleep criteria each frame from four input values. Raw throttle and
        /// clutch are divided by 10000, so raw 2000 gives 0.2 and raw 5000 gives 0.5.
        /// </summary>
        private void SleepWheelPatch()
        {
			// Without a physics vehicle the sleep criteria are left untouched.
			if (VehicleBase == null)
			{
				return;
			}

			int brake = VehicleBase.data.Get(1, 3);
			float throttle = VehicleBase.data.Get(Channels.Input, VehiclePhysics.Input.Throttle) / 10000f;
			int inmovilizer = VehicleBase.data.Get(1, 12);
			float clutch = VehicleBase.data.Get(Channels.Input, VehiclePhysics.Input.Clutch) / 10000f;

			// Relaxed needs all four conditions: brake and inmovilizer nonzero, throttle above 0.1
			// and clutch below 0.9. For example, throttle 0.2 and clutch 0.5 with both other
			// values nonzero give Relaxed, while dropping the throttle to 0.05 or the clutch
			// reaching 0.95 gives Strict. Strict is written in every other case, so the choice
			// never carries over between frames.
			if ((brake != 0) && (throttle > 0.1f) && (inmovilizer != 0) && clutch < 0.9)
			{
				VehicleBase.vehicleSleepCriteria = VehiclePhysics.VehicleBase.VehicleSleepCriteria.Relaxed;
			}
			else
			{
				VehicleBase.vehicleSleepCriteria = VehiclePhysics.VehicleBase.VehicleSleepCriteria.Strict;
			}
		}
    }
}
