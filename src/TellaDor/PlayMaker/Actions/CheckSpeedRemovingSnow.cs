/*
 * Raises an infraction event when a plow blade is confirmed to be cutting into snow while the
 * vehicle goes faster than a limit chosen by blade type. Injection stores the vehicle and
 * environment services and registers a callback that later fetches the snow plow component;
 * updates do nothing until both the plow and the deformable surface exist. Each update first
 * decides whether a blade is in snow, using a timer that ignores contact for a while after a blade
 * leaves the surface, and only then compares speed to the limit. A latch lets the event fire once
 * per episode and re-arms it when the blade lifts or speed drops.
 */
using DevelopmentToolkit.Utils;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using TellaDor.Services.EnvironmentService;
using UnityEngine;
using VehicleDynamics;
using Zenject;
using TooltipAttribute = HutongGames.PlayMaker.TooltipAttribute;

namespace TellaDor.PlayMaker.Actions
{
    [ActionCategory("Snowplow Infractions")]
    [Tooltip("Gets feedback when snow is removed at high speed")]
    public class CheckSpeedRemovingSnow : FsmStateAction
    {
        [Tooltip("Where to send the event.")]
        public FsmEventTarget eventTarget;

        [Tooltip("Vehicle speed.")]
        public FsmFloat vehicleSpeed;

        [Tooltip("Maximum road speed.")]
        public FsmFloat maxRoadSpeed;

        /// <summary>
        /// Used as a direct multiplier of maxRoadSpeed, so 0.6 takes 60 percent of the road speed;
        /// only plow-type blades read it.
        /// </summary>
        [Tooltip("Maximum permissible speed percentage with respect to road speed")]
        public float roadSpeedPercentage = 0;

        [Tooltip("Maximum permissible vehicle speed.")]
        public float maxAllowedSpeed = 0;

        [Tooltip("Negligible Hdif.")]
        public float negligibleHDif;

        [Tooltip("Time needed to confirm that snow is not being removed.")]
        public float confirmationTime;

        [Tooltip("The event to send when there is a infraction.")]
        [RequiredField]
        public FsmEvent sendInfractionEvent;

        private global::Perception.IVehiclePerceptionController _vehiclePerception;
        private IVehicleService _vehicleService;
        private TellaDor.Services.EnvironmentService.IEnvironmentComponents _environmentComponents;
        private ISnowPlow _snowPlow;
        /// <summary>
        /// Latch: true while an infraction may be sent; cleared after sending and set again when
        /// the blade is out of snow or speed is within the limit.
        /// </summary>
        private bool _reportedAvailable;
        /// <summary>
        /// Set while a blade reports positive affected height, so the frame on which it drops back
        /// to zero or below can be detected once.
        /// </summary>
        private bool _saveAffectedHeight;
        /// <summary>
        /// Time the blade last left the snow, or the injection time; contact is ignored until
        /// confirmationTime has passed since this moment.
        /// </summary>
        private float _possibleFalsePositiveTime;

        [Inject]
        public void PostInject(IVehicleService vehicleService, TellaDor.Services.EnvironmentService.IEnvironmentComponents environmentComponents)
        {
            _vehicleService = vehicleService;
            _environmentComponents = environmentComponents;
            vehicleService.SubscribeVehicleReady(onServiceReady);

            // Starting the timer here means the first confirmationTime seconds after injection
            // never count as snow contact.
            _possibleFalsePositiveTime = Time.time;
            _reportedAvailable = true;
        }

        private void onServiceReady()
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
            // The plow is only known after the vehicle-ready callback has run, so checks are
            // skipped until then.
            if (ObjectUtil.IsNull(_environmentComponents.DeformableSurfaceEnvironment) || ObjectUtil.IsNull(_snowPlow))
            {
                return;
            }

            if (! IsShovelLowerThanTheSnow())
            {
                // Re-arm so that the next time the blade enters snow at speed, a fresh event can
                // be sent.
                _reportedAvailable = true; 
                return;
            }

            CheckSpeed();
        }

        private bool IsShovelLowerThanTheSnow()
        {
            // Takes the deeper of the two blades as the contact height.
            var hDif = _snowPlow.LeftBlade.AffectedHeight;
            if(_snowPlow.RightBlade.AffectedHeight > hDif)
            {
                 hDif = _snowPlow.RightBlade.AffectedHeight;
            }
            var currentHDif = 0f;
            if (hDif > 0)
            {
                _saveAffectedHeight = true;
            }            

            // On the frame the blade leaves the snow, restart the confirmation window.
            if (_saveAffectedHeight && hDif <= 0)
            {
                _possibleFalsePositiveTime = Time.time;
                _saveAffectedHeight = false;
            }

            // Example: confirmationTime 2, blade leaves snow at t=10 and touches again at t=11;
            // 11-10=1 is not above 2, so currentHDif stays 0 and the result is false. At t=12.5
            // the real height is used.
            if (Time.time - _possibleFalsePositiveTime > confirmationTime)
            {
                currentHDif = hDif;
            }
            return currentHDif > negligibleHDif;
        }

        public override void OnExit()
        {
            base.OnExit();
        }

        private void CheckSpeed()
        {
            if (ObjectUtil.IsNull(vehicleSpeed))
            {
                return;
            }
            if (_snowPlow.Type.Equals(SnowPlowType.Plow))
            {
                // The limit is the smaller of the scaled road speed and maxAllowedSpeed: road 50,
                // percentage 0.6 and maxAllowedSpeed 40 give min(30, 40)=30, so 35 is an
                // infraction. A null maxRoadSpeed goes to the else branch and only re-arms.
                if(ObjectUtil.IsNotNull(maxRoadSpeed) && vehicleSpeed.Value > Mathf.Min(maxRoadSpeed.Value * roadSpeedPercentage, maxAllowedSpeed))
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
            else if(_snowPlow.Type.Equals(SnowPlowType.Wedge))
            {    
                // Wedge blades compare against maxAllowedSpeed alone; plow types other than plow
                // and wedge are not checked at all.
                if(vehicleSpeed.Value > maxAllowedSpeed)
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
        }
    }
}
