/*
 * Keeps one of two interior sounds playing based on whether the engine works: the on event on the
 * vehicle model while running, and the off event on this manager's own object otherwise. Each
 * update stops the sound of the other state and starts the current one only if its field is null,
 * so a state change swaps sounds once rather than every frame. The engine reference is set only
 * when the vehicle service reports ready, and UpdateManager uses it without a null check.
 */
using UnityEngine;
using VehicleDynamics;
using Zenject;

namespace TellaDor.Services.Audio.Managers
{
    public class VehicleInteriorAudioManager : BaseAudioManager
    {
        [Inject]
        private IVehicleService vehicleService;
        

        private AudioID interiorOnEvent = AudioConstants.Event.Interior_On;

        private AudioID interiorOffEvent = AudioConstants.Event.Interior_Off;

        private IVehicle vehicleQuery = null;

        private IEngine engine = null;

        private PlayingAudioId _interiorOnEvent;

        private PlayingAudioId _interiorOffEvent;

        protected override void InitManager()
        {
            base.InitManager();
            vehicleService.SubscribeVehicleReady(onServiceReady);
        }

        private void onServiceReady()
        {
            vehicleQuery = vehicleService.MainVehicle.Dynamics;
            engine = vehicleQuery.GetInteriorComponent<IEngine>();
        }
        protected override void UpdateManager()
        {
            if (engine.IsWorking() == true)
            {
                // Nulling the field after the stop lets the off sound start again on the next
                // engine stop.
                if (ObjectUtil.IsNotNull(_interiorOffEvent))
                {
                    StopEvent(_interiorOffEvent, true);
                    _interiorOffEvent = null;
                }

                if (ObjectUtil.IsNull(_interiorOnEvent))
                {
                    _interiorOnEvent = PlayEvent(interiorOnEvent, vehicleService.MainVehicle.Model3D);
                }
            }
            else
            {
                if (ObjectUtil.IsNotNull(_interiorOnEvent))
                {
                    StopEvent(_interiorOnEvent, true);
                    _interiorOnEvent = null;
                }
                if (ObjectUtil.IsNull(_interiorOffEvent))
                {
                    _interiorOffEvent = PlayEvent(interiorOffEvent, gameObject);
                }
            }
        }

        protected override void FinalizeManager()
        {
            StopEvent(ref _interiorOnEvent, true);
        }
    }
}
