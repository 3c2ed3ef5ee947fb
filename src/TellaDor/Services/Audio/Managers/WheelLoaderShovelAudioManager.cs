/*
 * Plays arm and bucket hydraulic sounds for the wheel loader from the controller's boomInput and
 * bucketInput. Each input is handled the same way: a non-zero value starts a pull or push event
 * chosen by its sign, and a zero value stops it. When the engine is not working and either sound
 * is flagged as playing, one stop cue is played and both flags are cleared. The controller and
 * engine are fetched when the vehicle is ready, and base initialization runs only if a
 * WheelLoaderControl exists.
 */
using UnityEngine;
using Zenject;

namespace TellaDor.Services.Audio.Managers
{
    class WheelLoaderShovelAudioManager : BaseAudioManager
    {
        [Inject]
        private VehicleDynamics.IVehicleService _vehicleService;
        private VehiclePhysics.Specialized.WheelLoaderControl _controller;
        private VehicleDynamics.IEngine _engine;
        private SandContainer _sandContainer;
        private float _lastVariationTime;

        private PlayingAudioId _currentArmEvent;
        /// <summary>
        /// True while an arm event started by non-zero boom input is current; a new event starts
        /// only when this is false.
        /// </summary>
        private bool _armIsPlaying;

        private PlayingAudioId _currentShovelEvent;
        private bool _shovelIsPlaying;
        private bool _earthShovelPlaying;

        protected override void InitManager()
        {
            _vehicleService.SubscribeVehicleReady(OnServiceReady);
        }

        private void OnServiceReady()
        {
            _controller = _vehicleService.MainVehicle.GetComponentInVehicle<VehiclePhysics.Specialized.WheelLoaderControl>();
            _engine = _vehicleService.MainVehicle.Dynamics.GetInteriorComponent<VehicleDynamics.IEngine>();

            if (ObjectUtil.IsNull(_controller))
                return;

            // Base initialization is skipped for vehicles without a WheelLoaderControl.
            base.InitManager();
        }

        protected override void UpdateManager()
        {
            GameObject gameObject = _vehicleService.MainVehicle.Model3D;
            if (_engine.IsWorking())
            {
                if (_controller.boomInput != 0)
                {
                    // The direction is picked when the input leaves zero; a change of sign without
                    // a zero frame keeps the current event.
                    if (_armIsPlaying == false)
                    {
                        // Any older arm event is stopped so only one arm event plays.
                        if(ObjectUtil.IsNotNull(_currentArmEvent))
                            StopEvent(_currentArmEvent, true);

                        // Positive boom input plays the pull event, negative the push event.
                        _currentArmEvent = PlayEvent(_controller.boomInput > 0 ? AudioConstants.Event.Arm_Pull_On : AudioConstants.Event.Arm_Push_On, gameObject);
                        _armIsPlaying = true;
                    }
                }
                else
                {
                    if (ObjectUtil.IsNotNull(_currentArmEvent))
                        StopEvent(_currentArmEvent, true);
                    _armIsPlaying = false;
                }

                if (_controller.bucketInput != 0)
                {
                    if (_shovelIsPlaying == false)
                    {
                        if (ObjectUtil.IsNotNull(_currentShovelEvent))
                            StopEvent(_currentShovelEvent, true);

                        // Positive bucket input plays the pull event, negative the push event.
                        _currentShovelEvent = PlayEvent(_controller.bucketInput > 0 ? AudioConstants.Event.Sholve_On_Pull : AudioConstants.Event.Sholve_On_Push, gameObject);
                        _shovelIsPlaying = true;
                    }
                }
                else
                {
                    if(ObjectUtil.IsNotNull(_currentShovelEvent))
                        StopEvent(_currentShovelEvent, true);
                    _shovelIsPlaying = false;
                }
            }
            else
            {
                if (_armIsPlaying || _shovelIsPlaying)
                {
                    // One shared stop cue covers both the arm and the bucket.
                    PlayEvent(AudioConstants.Event.SholveArm_Stop, gameObject);
                    _armIsPlaying = false;
                    _shovelIsPlaying = false;
                }
            }
        }
    }
}
