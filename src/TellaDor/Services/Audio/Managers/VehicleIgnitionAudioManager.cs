using UnityEngine;
using VehicleDynamics;
using Zenject;

namespace TellaDor.Services.Audio.Managers
{
    /// <summary>
    /// Vehicle ignition audio manager. Check the ignition state of the vehicle every N amount of
    /// time and check if the sound must be played or not
    /// </summary>
    public class VehicleIgnitionAudioManager : BaseAudioManager
    {
        [Inject]
        private IVehicleService vehicleService;

        [Inject]
        private IDataBusService _databus;


        /// <summary>
        /// Zero means use the engine's own MaxRpm, picked up when the vehicle is ready.
        /// </summary>
        public float maxRpm;

        /// <summary>
        /// Ignition sound events
        /// </summary>
        private AudioID ignitionOnEvent = AudioConstants.Event.Encendido_On;

        private AudioID ignitionOffEvent = AudioConstants.Event.Motor_Off;

        /// <summary>
        /// Vehicle service interface
        /// </summary>
        private IVehicle vehicleQuery = null;

        /// <summary>
        /// Vehicle engine module
        /// </summary>
        private IEngine engine = null;

        /// <summary>
        /// Vehicle ignition module
        /// </summary>
        private IIgnitionController ignitionController = null;


        /// <summary>
        /// Audio event for sounds to be played when the key is turned
        /// </summary>
        private PlayingAudioId _currentEvent;

        /// <summary>
        /// Whether the key is in ignite position while the engine is not working
        /// </summary>
        private bool isIgniting = false;

        private IgnitionState currentKeyStatus;

        /// <summary>
        /// Audio event for sounds to be played when the engine is running
        /// </summary>
        private PlayingAudioId IgnitionOn = null;


        /// <summary>
        /// Audio event for sounds to be played when the engine is stopped
        /// </summary>
        private PlayingAudioId IgnitionOff = null;


        /// <summary>
        /// Audio event for sounds to be played when the engine is stalled
        /// </summary>
        private PlayingAudioId Stall = null;

        protected override void InitManager()
        {
            base.InitManager();
            vehicleService.SubscribeVehicleReady(onServiceReady);
        }

        /// <summary>
        /// Runs once the main vehicle exists. UpdateManager uses engine and ignitionController,
        /// which stay null until then.
        /// </summary>
        private void onServiceReady()
        {
            vehicleQuery = vehicleService.MainVehicle.Dynamics;

            engine = vehicleQuery.GetInteriorComponent<IEngine>();

            ignitionController = vehicleQuery.GetInteriorComponent<IIgnitionController>();

            SetState(AudioConstants.State.Tunnel_Out);

            if (maxRpm == 0)
            {
                maxRpm = engine.MaxRpm;
            }
        }

        protected override void UpdateManager()
        {
            // RPM is mapped from engine.MinRpm..maxRpm onto 0..100.
            float rpmToSet = MathUtils.Scale(engine.Rpm(), engine.MinRpm, maxRpm, 0, 100);
            SetValue(AudioConstants.Parameters.Rpm, rpmToSet);

            // Speed is mapped from zero to the vehicle's max speed onto 0..1. Abs makes reversing
            // count.
            float speed = MathUtils.Scale(Mathf.Abs(vehicleService.MainVehicle.Dynamics.VehicleRigidbody.SpeedInKilometersPerHour()), 0, vehicleService.MainVehicle.Dynamics.MaxSpeedInKilometersPerHour(), 0, 1);
            SetValue(AudioConstants.Parameters.Velocity, speed, vehicleService.MainVehicle.Model3D);

            // Fires once, on the frame the key leaves Off. Any earlier Contacto still playing is
            // stopped first so the two do not overlap.
            if (currentKeyStatus == IgnitionState.Off && ignitionController.KeyStatus != currentKeyStatus)
            {
                StopEvent(ref _currentEvent, true);
                _currentEvent = PlayEvent(AudioConstants.Event.Contacto, vehicleService.MainVehicle.Model3D);
            }
            // Stored after the comparison so the next frame compares against this frame's key
            // position.
            currentKeyStatus = ignitionController.KeyStatus;

            if (currentKeyStatus == IgnitionState.Ignite && engine.IsWorking() == false)
            {
                if (isIgniting == false)
                {
                    isIgniting = true;
                }
            }
            else
            {
                isIgniting = false;
            }

            if (engine.IsWorking() == true)
            {
                StopEvent(ref IgnitionOff, true);

                if (ObjectUtil.IsNull(IgnitionOn))
                {
                    IgnitionOn = PlayEvent(ignitionOnEvent, vehicleService.MainVehicle.Model3D);
                    // Clearing Stall lets Calado play again on the next stall.
                    Stall = null;
                }
            }
            else
            {
                // Must run before the branch below. Clearing IgnitionOn here means a stall plays
                // Calado instead of the off sound.
                if (engine.IsStalled() == true && ObjectUtil.IsNotNull(IgnitionOn))
                {
                    StopEvent(IgnitionOn, true);
                    IgnitionOn = null;

                    if (ObjectUtil.IsNull(Stall))
                    {
                        Stall = PlayEvent(AudioConstants.Event.Calado, vehicleService.MainVehicle.Model3D);
                    }
                }

                if (ObjectUtil.IsNotNull(IgnitionOn))
                {
                    if (ObjectUtil.IsNull(IgnitionOff))
                    {
                        IgnitionOff = PlayEvent(ignitionOffEvent, vehicleService.MainVehicle.Model3D);
                    }
                    StopEvent(IgnitionOn, true);
                    IgnitionOn = null;
                }
            }
        }

        protected override void FinalizeManager()
        {
            StopEvent(ref IgnitionOn, true);
            StopEvent(ref IgnitionOff, true);
            StopEvent(ref Stall, true);
            StopEvent(ref _currentEvent, true); // Stop pending events
        }
    }
}
