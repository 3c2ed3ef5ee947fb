/*
 * Raises an infraction when there is no snow yet the vehicle is driving faster than
 * minVehicleSpeed with the blade lift below the raised threshold or either blade turned beyond
 * negligibleTurningDegrees. OnUpdate first confirms that the environment and plow exist. It then
 * re-arms _reportedAvailable on snow, on low speed, or when the blade is both raised and straight.
 * Otherwise it sends the event once and waits until one of those conditions holds again.
 */
using HutongGames.PlayMaker;
using Perception;
using TellaDor.Services.EnvironmentService;
using VehicleDynamics;
using Zenject;

namespace TellaDor.PlayMaker.Actions
{
    [ActionCategory("Snowplow Infractions")]
    [Tooltip("Gets feedback when there is no snow and the shovel is down")]
    public class CheckShovelWithoutSnow : FsmStateAction
    {
        [Tooltip("Where to send the event.")]
        public FsmEventTarget eventTarget;

        [Tooltip("Vehicle speed.")]
        public FsmFloat vehicleSpeed;

        [Tooltip("Negligible percentage of blade height [0-1].")]
        public float negligibleShovelHeight;
        
        [Tooltip("Negligible turning degrees.")]
        public float negligibleTurningDegrees;

        [Tooltip("Minimum vehicle speed to consider infringement.")]
        public float minVehicleSpeed;

        [RequiredField] [Tooltip("The event to send when there is a infraction.")]
        public FsmEvent sendInfractionEvent;

        private IVehiclePerceptionController _vehiclePerception;
        private IVehicleService _vehicleService;
        private IEnvironmentComponents _environmentComponents;
        private ISnowPlow _snowPlow;
        private bool _reportedAvailable;
        
        [Inject]
        public void PostInject(
            IVehicleService vehicleService,
            IEnvironmentComponents environmentComponents)
        {
            _vehicleService = vehicleService;
            _environmentComponents = environmentComponents;
            vehicleService.SubscribeVehicleReady(onServiceReady);
            _reportedAvailable = true;
        }

        void onServiceReady()
        {
            _vehiclePerception = _vehicleService.MainVehicle.PerceptionController;
            _snowPlow = _vehicleService.MainVehicle.Dynamics.GetInteriorComponent<ISnowPlow>();
        }

        public override void OnEnter()
        {
            base.OnEnter();
        }

        public override void OnUpdate()
        {
            if (ObjectUtil.IsNull(_environmentComponents.DeformableSurfaceEnvironment) ||
                ObjectUtil.IsNull(_snowPlow))
            {
                return;
            }

            // Disabled deformation counts as no snow here, so the check still runs on those
            // surfaces.
            if (IsSnowy())
            {
                _reportedAvailable = true;
                return;
            }

            // Strictly greater speed is needed, so a speed equal to minVehicleSpeed re-arms.
            if (!HasEnoughSpeed())
            {
                _reportedAvailable = true;
                return;
            }
            
            // Both conditions must hold to skip the report; a raised blade that is turned still
            // reports.
            if (IsShovelUp() && IsShovelPlaced())
            {
                _reportedAvailable = true;
                return;
            }

            ReportInfringement();
        }

        private bool IsShovelPlaced()
        {
            var shovelLane = _snowPlow.LeftBlade.TurnFromMinimum;
            var shovelLand = _snowPlow.RightBlade.TurnFromMinimum;
            // Each blade's TurnFromMinimum must be within the limit, so one turned blade is enough
            // to fail.
            return shovelLane <= negligibleTurningDegrees && shovelLand <= negligibleTurningDegrees;
        }
        
        bool HasEnoughSpeed()
        {
            return vehicleSpeed.Value > minVehicleSpeed;
        }
        
        bool IsSnowy()
        {
            if (!_environmentComponents.DeformableSurfaceEnvironment.EnableDeformation)
            {
                return false;
            }

            return !_environmentComponents.DeformableSurfaceEnvironment
                .ThicknessSnowDefault.Equals(ThicknessSnowMode.Snow0);
        }

        bool IsShovelUp()
        {
            // Example: a negligibleShovelHeight of 0.05 requires a LiftPercentage of at least
            // 0.95.
            return _snowPlow.LiftPercentage >= 1 - negligibleShovelHeight;
        }

        public override void OnExit()
        {
            base.OnExit();
        }

        void ReportInfringement()
        {
            // The flag is cleared after sending, so later failing frames add no events.
            if (_reportedAvailable)
            {
                Fsm.Event(eventTarget, sendInfractionEvent);
                _reportedAvailable = false;
            }
        }
    }
}
