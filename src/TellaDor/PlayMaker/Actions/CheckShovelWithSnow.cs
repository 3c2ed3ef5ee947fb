/*
 * Raises an infraction when three conditions hold together: the snow surface is deformable with a
 * non-zero default thickness, the vehicle is faster than minVehicleSpeed, and
 * IsShovelLowerThanTheSnow finds a blade height above negligibleHDif. OnUpdate first confirms that
 * the environment and plow component exist, then tests these gates in that order. Any failing gate
 * re-arms _reportedAvailable, so ReportInfringement sends one event per continuous run of frames
 * that pass every gate.
 */
using HutongGames.PlayMaker;
using Perception;
using TellaDor.Services;
using TellaDor.Services.EnvironmentService;
using VehicleDynamics;
using Zenject;

namespace TellaDor.PlayMaker.Actions
{
    [ActionCategory("Snowplow Infractions")]
    [Tooltip("Gets feedback when there is snow and the shovel is up")]
    public class CheckShovelWithSnow : FsmStateAction
    {
        [Tooltip("Where to send the event.")]
        public FsmEventTarget eventTarget;
        
        [Tooltip("Vehicle speed.")]
        public FsmFloat vehicleSpeed;

        [Tooltip("Negligible Hdif.")]
        public float negligibleHDif;

        [Tooltip("Minimum vehicle speed to consider infringement.")]
        public float minVehicleSpeed;
        
        [Tooltip("The event to send when there is a infraction.")]
        [RequiredField]
        public FsmEvent sendInfractionEvent;

        [Tooltip("Time needed to confirm that snow is not being removed.")]
        public float confirmationTime;
        
        private IVehicleService _vehicleService;
        private IEnvironmentComponents _environmentComponents;
        private ISnowPlow _snowPlow;
        private bool _reportedAvailable;
        private bool _saveAffectedHeight;
        private float _possibleFalsePositiveTime;
        
        [Inject]
        public void PostInject(
            IVehicleService vehicleService,
            IDataBusService dataBusService,
            IEnvironmentComponents environmentComponents)
        {
            _vehicleService = vehicleService;
            _environmentComponents = environmentComponents;
            vehicleService.SubscribeVehicleReady(onServiceReady);
            _reportedAvailable = true;
        }
        
        void onServiceReady()
        {
            // OnUpdate does nothing until this callback has found the plow component.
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
                // Returns without re-arming, so a report already sent stays blocked until a later
                // gate fails.
                return;
            }

            if (!IsSnowy())
            {
                _reportedAvailable = true;
                return;
            }
            
            // Strictly greater: a speed equal to minVehicleSpeed counts as too slow.
            if (!HasEnoughSpeed())
            {
                _reportedAvailable = true;
                return;
            }

            // The height timer updates only on frames that reach this call, so a height drop
            // during a frame that failed an earlier gate does not restart the confirmation delay.
            if (!IsShovelLowerThanTheSnow())
            {
                _reportedAvailable = true;
                return;
            }
            
            ReportInfringement();
        }
        
        bool HasEnoughSpeed()
        {
            return vehicleSpeed.Value > minVehicleSpeed;
        }

        bool IsSnowy()
        {
            // Snow counts only when deformation is enabled and the default thickness is not Snow0.
            if (!_environmentComponents.DeformableSurfaceEnvironment.EnableDeformation)
            {
                return false;
            }

            return !_environmentComponents.DeformableSurfaceEnvironment
                .ThicknessSnowDefault.Equals(ThicknessSnowMode.Snow0);
        }

        bool IsShovelLowerThanTheSnow()
        {
            // Max AffectedHeight
            var maxAffectedHeight = _snowPlow.LeftBlade.AffectedHeight;

            if (_snowPlow.RightBlade.AffectedHeight > maxAffectedHeight)
            {
                maxAffectedHeight = _snowPlow.RightBlade.AffectedHeight;
            }

            var affectedHeight = 0f;

            if (maxAffectedHeight > 0f)
            {
                _saveAffectedHeight = true;
            }

            // Example with confirmationTime 1.5: the highest blade height falls to 0 at t = 20, so
            // any height up to t = 21.5 is treated as 0 and the check returns false.
            if (_saveAffectedHeight && maxAffectedHeight <= 0f)
            {
                _possibleFalsePositiveTime = UnityEngine.Time.time;
                _saveAffectedHeight = false;
            }

            if (UnityEngine.Time.time - _possibleFalsePositiveTime > confirmationTime)
            {
                affectedHeight = maxAffectedHeight;
            }
            
            return affectedHeight > negligibleHDif;
        }

        public override void OnExit()
        {
            base.OnExit();
        }

        void ReportInfringement()
        {
            // The flag is cleared after sending, so later passing frames add no events.
            if (_reportedAvailable)
            {
                Fsm.Event(eventTarget, sendInfractionEvent);
                _reportedAvailable = false;
            }
        }
    }
}
