/*
 * Plays a hydraulic sound while the wheel loader's steering position keeps changing and the engine
 * runs. The controller, engine and input are resolved when the vehicle is ready, and updates do
 * nothing until a WheelLoaderControl has been found. A short hold time keeps the sound going
 * across frames where the steering value did not change, and switching the engine off plays a stop
 * cue instead.
 */
using UnityEngine;
using Zenject;
using VehiclePhysics.Specialized;

namespace TellaDor.Services.Audio.Managers
{
    public class WheelLoaderHydraulicRotationAudioManager : BaseAudioManager
    {
        [Inject]
        private VehicleDynamics.IVehicleService _vehicleService;
        private VehiclePhysics.Specialized.WheelLoaderControl _controller;
        private VehicleDynamics.IEngine _engine;
        private VehicleDynamics.IVehicleInput _input;
        private bool _steerIsPlaying;
        private float _lastSteerPosition;
        private PlayingAudioId _currentEvent;
        /// <summary>
        /// Seconds the steering may stay still before the sound is stopped.
        /// </summary>
        private float _inactivityOffset = 0.1f;
        /// <summary>
        /// Level time of the last frame with steering movement.
        /// </summary>
        private float _lastplayTime;

        protected override void InitManager()
        {
            _vehicleService.SubscribeVehicleReady(OnServiceReady);
        }

        private void OnServiceReady()
        {
            _controller = _vehicleService.MainVehicle.GetComponentInVehicle<VehiclePhysics.Specialized.WheelLoaderControl>();
            _engine = _vehicleService.MainVehicle.Dynamics.GetInteriorComponent<VehicleDynamics.IEngine>();
            _input = _vehicleService.MainVehicle.Dynamics.GetInteriorComponent<VehicleDynamics.IVehicleInput>();
        }

        protected override void UpdateManager()
        {
            if (ObjectUtil.IsNull(_controller))
                return;

            if (_engine.IsWorking())
            {
                if (SteerIsMoving())
                {
                    // Starts the event only once per movement; later moving frames just refresh
                    // the timestamp.
                    if (_steerIsPlaying == false)
                    {
                        _currentEvent = PlayEvent(AudioConstants.Event.Sholve_On_Push, _vehicleService.MainVehicle.Model3D);
                        _steerIsPlaying = true;
                    }
                    _lastplayTime = Time.timeSinceLevelLoad;
                }
                else if (_steerIsPlaying && Time.timeSinceLevelLoad - _lastplayTime >= _inactivityOffset)
                {
                    StopEvent(_currentEvent, true);
                    _steerIsPlaying = false;
                }
            }
            else
            {
                if (_steerIsPlaying)
                {
                    // Plays the stop cue and clears the flag so the next movement with the engine
                    // running starts a new event.
                    PlayEvent(AudioConstants.Event.SholveArm_Stop, _vehicleService.MainVehicle.Model3D);
                    _steerIsPlaying = false;
                }
            }
        }

        /// <summary>
        /// Updates _lastSteerPosition as a side effect, so it must be called once per frame to
        /// compare against the previous frame.
        /// </summary>
        private bool SteerIsMoving()
        {
            if (_controller.steeringPosition != _lastSteerPosition)
            {
                _lastSteerPosition = _controller.steeringPosition;
                return true;
            }
            return false;
        }
    }
}
