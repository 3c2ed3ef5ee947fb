/*
 * Plays a gear sound on the vehicle model when a manual gearbox moves into a different non-zero
 * gear while the engine runs and the clutch pedal is below 0.2. The engine, gearbox and input are
 * resolved in the vehicle-ready callback, and the gear seen each frame is stored so the sound
 * fires once per change: going from 2 to 3 with the clutch at 0.1 plays it, going to 0 does not.
 */
using UnityEngine;
using Zenject;
using TellaDor.Configuration;

namespace TellaDor.Services.Audio.Managers
{
    public class VehicleWrongGearAudioManager : BaseAudioManager 
    {
        [Inject] private VehicleDynamics.IVehicleService vehicleService;
        [Inject] private IConfiguration config;

        private VehicleDynamics.IVehicle vehicle;
        private VehicleDynamics.IEngine engine;
        private VehicleDynamics.IGearbox gearbox;
        private VehicleDynamics.IVehicleInput input;
        private int gear;

        private PlayingAudioId WrongGearAudio;

        public AudioID WrongGearAudioId = AudioConstants.Event.Gear;

        protected override void InitManager()
        {
            // The vehicle parts are fetched only when the service reports the vehicle ready.
            vehicleService.SubscribeVehicleReady(onServiceReady);
            initialized = true;
            base.InitManager();
        }

        private void onServiceReady()
        {
            vehicle = vehicleService.MainVehicle.Dynamics;
            engine = vehicle.GetInteriorComponent<VehicleDynamics.IEngine>();
            gearbox = vehicle.GetInteriorComponent<VehicleDynamics.IGearbox>();
            input = vehicle.GetInteriorComponent<VehicleDynamics.IVehicleInput>();
        }

        protected override void UpdateManager()
        {
            if (engine.IsWorking() && gearbox.IsManual() && gearbox.Gear() != gear && gearbox.Gear() != 0 && input.ClutchPedal() < 0.2f)
            {
                WrongGearAudio = PlayEvent(WrongGearAudioId, vehicleService.MainVehicle.Model3D);
            }

            // Stored every frame, including frames where the sound is not played, so a gear change
            // made with the clutch down is not reported later.
            gear = gearbox.Gear();
        }

        protected override void FinalizeManager()
        {
            StopEvent(ref WrongGearAudio, true);
        }
    }
}
