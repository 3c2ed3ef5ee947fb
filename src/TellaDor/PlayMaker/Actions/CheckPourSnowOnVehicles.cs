/*
 * Raises an infraction when a cutting snowplow blade throws snow toward stopped or parked vehicles
 * near the main vehicle. Each update first requires the snow surface environment and the plow
 * component, then asks IsShovelLowerThanTheSnow whether the blades are cutting snow. If so, it
 * reads both blades' throwing distances and asks the perception controller for tagged vehicles
 * inside that range. _reportedAvailable makes the event fire once per continuous detection and
 * re-arms it when the blades stop cutting or no vehicle is in range.
 */
using System.Collections.Generic;
using HutongGames.PlayMaker;
using Perception;
using TellaDor.Services.EnvironmentService;
using VehicleDynamics;
using Zenject;

namespace TellaDor.PlayMaker.Actions
{
    [Tooltip("Gets feedback when snow is poured on vehicles")]
    [ActionCategory("Snowplow Infractions")]
    public class CheckPourSnowOnVehicles : FsmStateAction
    {
        [Tooltip("Where to send the event.")]
        public FsmEventTarget eventTarget;
        
        [Tooltip("Snow displacement angle.")]
        public FsmVector2 SnowDisplacementAngle;
        
        [Tooltip("Negligible Hdif.")]
        public float negligibleHDif;
        
        [Tooltip("Distance from center of blade to end")]
        public float bladeOffset;

        [RequiredField]
        [Tooltip("The event to send when there is a infraction.")]
        public FsmEvent sendInfractionEvent;

        [Tooltip("Time needed to confirm that snow is not being removed.")]
        public float confirmationTime;

        private IVehiclePerceptionController _vehiclePerception;
        private IVehicleService _vehicleService;
        private IEnvironmentComponents _environmentComponents;
        private ISnowPlow _snowPlow;
        private float _LeftSnowDisplacement;
        private float _RightSnowDisplacement;
        /// <summary>
        /// True when the next detection may send the event; PostInject sets it true.
        /// </summary>
        private bool _reportedAvailable;
        private bool _saveAffectedHeight;
        /// <summary>
        /// Time.time when the highest blade height last fell from above zero to zero; starts at
        /// zero.
        /// </summary>
        private float _possibleFalsePositiveTime;

        [Inject]
        public void PostInject(IVehicleService vehicleService, IEnvironmentComponents environmentComponents)
        {
            _vehicleService = vehicleService;
            _environmentComponents = environmentComponents;
            _vehicleService.SubscribeVehicleReady(onServiceReady);
            _reportedAvailable = true;
        }

        void onServiceReady()
        {
            _vehiclePerception = _vehicleService.MainVehicle.PerceptionController;
            // A non-null _snowPlow in OnUpdate therefore means this callback has also assigned
            // _vehiclePerception.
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

            if (!IsShovelLowerThanTheSnow())
            {
                // Blades that are not cutting snow re-arm the one-shot report.
                _reportedAvailable = true;
                return;
            }

            GetSnowBow();

            CheckTypeOfPerceivedEntityAndDistance();
        }

        void GetSnowBow()
        {
            _LeftSnowDisplacement = _snowPlow.LeftBlade.ThrowingDistance;
            _RightSnowDisplacement = _snowPlow.RightBlade.ThrowingDistance;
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

            // _saveAffectedHeight records that an earlier reading was positive, so only a fall
            // from positive to zero restarts the timer, not every zero frame.
            if (_saveAffectedHeight && maxAffectedHeight <= 0f)
            {
                _possibleFalsePositiveTime = UnityEngine.Time.time;
                _saveAffectedHeight = false;
            }

            // Positive heights count only once confirmationTime has passed since the last drop.
            // Example with confirmationTime 2: the height drops to 0 at t = 5, so a height of 0.4
            // at t = 6 yields 0 and false, while at t = 7.5 it yields 0.4, which is true if
            // negligibleHDif is below 0.4.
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

        void CheckTypeOfPerceivedEntityAndDistance()
        {
            // The right displacement is passed before the left one.
            if (_vehiclePerception.HasEntitiesOfTypesAround(
                    new List<Tags>() {Tags.VehicleStoppedOnRoad, Tags.ParkedVehicle}, 
                    SnowDisplacementAngle.Value, 
                    _RightSnowDisplacement, 
                    _LeftSnowDisplacement, 
                    bladeOffset))
            {
                if (_reportedAvailable)
                {
                    Fsm.Event(eventTarget, sendInfractionEvent);
                    _reportedAvailable = false;
                }
            }
            else
            {
                // With no vehicle in range the report is re-armed.
                _reportedAvailable = true;
            }
        }
    }
}
