/*
 * Watches the snowplow while it is on a bridge and raises an infraction when, on the lane whose
 * laneLinkRight is -1, the right blade's throw while cutting snow reaches the bridge edge.
 * OnUpdate leaves through a chain of gates: off the bridge it sends sendBridgeEvent, and otherwise
 * it requires that lane, the environment and plow component, snowy conditions and a cutting blade.
 * CheckPourSnowDown then adds the right blade's throwing distance to the player finder's current
 * distance to a point. It compares the sum with distanceToBridgeEdge and sends the infraction once
 * per continuous run.
 */
using HutongGames.PlayMaker;
using Perception;
using TellaDor.Services;
using TellaDor.Services.EnvironmentService;
using VehicleDynamics;
using Zenject;

namespace TellaDor.PlayMaker.Actions
{
    [Tooltip("Gets feedback when snowplow is on the outer lane of the bridge.")]
    [ActionCategory("Traffic Infractions")]
    public class CheckSnowplowOnABridge : FsmStateAction
    {
        [Tooltip("Where to send the event.")]
        public FsmEventTarget eventTarget;

        [RequiredField]
        [Tooltip("The event to send when there is a infraction.")]
        public FsmEvent sendInfractionEvent;

        [RequiredField]
        [Tooltip("The event to send when snowplow is not on the bridge.")]
        public FsmEvent sendBridgeEvent;

        [Tooltip("Negligible Hdif.")]
        public float negligibleHDif;

        [Tooltip("Distance from the center of the lane to the edge of the bridge.")]
        public float distanceToBridgeEdge;

        [Tooltip("Time needed to confirm that snow is not being removed.")]
        public float confirmationTime;

        private IVehicleService _vehicleService;
        private IVehiclePerceptionController _vehiclePerception;
        private ITrafficService _trafficService;
        private IEnvironmentComponents _environmentComponents;
        private ISnowPlow _snowPlow;
        /// <summary>
        /// Starts false, so a first report needs an earlier frame that failed a gate and re-armed
        /// it.
        /// </summary>
        private bool _reportedAvailable;
        private float _RightSnowDisplacement;
        private bool _saveAffectedHeight;
        private float _possibleFalsePositiveTime;

        [Inject]
        public void PostInject(
            IVehicleService vehicleService,
            ITrafficService trafficService,
            IEnvironmentComponents environmentComponents)
        {
            _vehicleService = vehicleService;
            _trafficService = trafficService;
            _environmentComponents = environmentComponents;
            _vehicleService.SubscribeVehicleReady(onServiceReady);
        }

        void onServiceReady()
        {
            _vehiclePerception = _vehicleService.MainVehicle.PerceptionController;
            _snowPlow = _vehicleService.MainVehicle.Dynamics.GetInteriorComponent<ISnowPlow>();
        }

        public override void OnUpdate()
        {
            // Also taken before the perception controller is assigned, so sendBridgeEvent goes out
            // on every frame until the vehicle is ready and on a bridge.
            if (!IsOnABridge())
            {
                _reportedAvailable = true;
                Fsm.Event(eventTarget, sendBridgeEvent);
                return;
            }
            
            if (!IsOnTheOuterlaneOfTheBridge())
            {
                _reportedAvailable = true;
                return;
            }
            
            // This check comes after the lane gates, so off-lane frames re-arm even before the
            // plow is found.
            if (ObjectUtil.IsNull(_environmentComponents.DeformableSurfaceEnvironment) ||
                ObjectUtil.IsNull(_snowPlow))
            {
                return;
            }

            if (!IsSnowy())
            {
                _reportedAvailable = true;
                return;
            }

            if (!IsShovelLowerThanTheSnow())
            {
                _reportedAvailable = true;
                return;
            }

            GetLeftBladeSnowBow();

            CheckPourSnowDown();
        }
        
        bool IsOnTheOuterlaneOfTheBridge()
        {
            LaneInfo laneInfo = _trafficService.CurrentLaneInfo();

            // A null lane info counts as not being on that lane.
            if (ObjectUtil.IsNotNull(laneInfo) && laneInfo.Lane.laneLinkRight == -1)
            {
                return true;
            }

            return false;
        }

        void CheckPourSnowDown()
        {
            // Without a player finder no comparison is made and _reportedAvailable is left as it
            // is.
            if (ObjectUtil.IsNull((_trafficService as TrafficService).PlayerFinder))
            {
                return;
            }
        
            // Example: a throwing distance of 3.0 and a current distance of 1.5 give 4.5, which
            // meets a distanceToBridgeEdge of 4 and reports.
            if (_RightSnowDisplacement + (_trafficService as TrafficService).PlayerFinder.CurrentDistanceToPoint >= distanceToBridgeEdge)
            {
                if (_reportedAvailable)
                {
                    Fsm.Event(eventTarget, sendInfractionEvent);
                    _reportedAvailable = false;
                }
            }
            else
            {
                _reportedAvailable = true;
            }
        }

        void GetLeftBladeSnowBow()
        {
            // Only the right blade's throw is stored; CheckPourSnowDown uses no left-blade value.
            _RightSnowDisplacement = _snowPlow.RightBlade.ThrowingDistance;
        }

        bool IsOnABridge()
        {
            return _vehiclePerception != null && _vehiclePerception.isOnABridge;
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

            if (_saveAffectedHeight && maxAffectedHeight <= 0f)
            {
                _possibleFalsePositiveTime = UnityEngine.Time.time;
                _saveAffectedHeight = false;
            }

            // Heights are ignored until confirmationTime has passed since the highest blade height
            // last fell from positive to zero.
            if (UnityEngine.Time.time - _possibleFalsePositiveTime > confirmationTime)
            {
                affectedHeight = maxAffectedHeight;
            }

            return affectedHeight > negligibleHDif;
        }
    }
}
