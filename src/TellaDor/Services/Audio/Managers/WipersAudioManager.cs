/*
 * Plays a repeating wiper sound on the vehicle model while a wiper button is held and the ignition
 * key state is at least zero. Button presses and releases and ignition changes all lead to
 * CheckInputAndChangeWiperStatus, which reads all three buttons and picks the speed. A coroutine
 * replays the wiper event at an interval of duration divided by the speed multiplier until it is
 * stopped. When a new vehicle spawn starts, the sound and coroutines are stopped and this object
 * is attached to the main vehicle model again.
 */
using System.Collections;
using UnityEngine;
using Zenject;

namespace TellaDor.Services.Audio.Managers
{
    public class WipersAudioManager : BaseAudioManager
    {
        [Inject] private VehicleDynamics.IVehicleService vehicleService;
        [Inject] private IInputService inputService;
        [Inject] private IDataBusService _databus;

        private PlayingAudioId wiperSound;
        /// <summary>
        /// Last ignition value from the data bus; -1 means off, values of 0 or more let the wipers
        /// sound.
        /// </summary>
        private int _keyState = -1;

        /// <summary>
        /// Seconds between replays at speed 1; divided by the multiplier, giving 4.05 s slow, 2.7 s
        /// normal and 2.025 s fast.
        /// </summary>
        public float duration = 4.05F;
        
        protected override void InitManager()
        {
            if (ObjectUtil.IsNotNull(inputService))
            {
                // Press and release both re-read every button, so releasing one while another is
                // held switches to the held one.
                inputService.SubscribeButtonReleased(OnWiperInputChanged, CButtons_POLARIS.WipersSlow);
                inputService.SubscribeButtonReleased(OnWiperInputChanged, CButtons_POLARIS.WipersNormal);
                inputService.SubscribeButtonReleased(OnWiperInputChanged, CButtons_POLARIS.WipersFast);

                inputService.SubscribeButtonPressed(OnWiperInputChanged, CButtons_POLARIS.WipersSlow);
                inputService.SubscribeButtonPressed(OnWiperInputChanged, CButtons_POLARIS.WipersNormal);
                inputService.SubscribeButtonPressed(OnWiperInputChanged, CButtons_POLARIS.WipersFast);
            }

            _databus.SubscribeOnChangeValue(DataBusKey.IgnitionKey, IsWorking);
            vehicleService.OnStartSpawn += OnStopAudio;
        }

        private void OnStopAudio()
        {
            StopSound();

            StopAllCoroutines();
            // Attaches this object to the main vehicle's model.
            TransformUtils.AddChildAndResetItsLocalPositionAndRotation(vehicleService.MainVehicle.Model3D.transform, transform);
        }

        private void OnWiperInputChanged(InputEventData inputEventData)
        {
            CheckInputAndChangeWiperStatus();
        }

        private void CheckInputAndChangeWiperStatus()
        {
            // Ignition values below 0 stop everything instead of reading the buttons.
            if (_keyState >= 0)
            {
                float playValue = 0;
                // Checked in order slow, normal, fast, so when several are held the first match
                // wins.
                if (inputService.GetButton(CButtons_POLARIS.WipersSlow))
                {
                    SetSwitch(AudioConstants.Switch.Wiper_Washer_Velocity_1, vehicleService.MainVehicle.Model3D);
                    playValue = 1.0f;
                }
                else if (inputService.GetButton(CButtons_POLARIS.WipersNormal))
                {
                    SetSwitch(AudioConstants.Switch.Wiper_Washer_Velocity_2, vehicleService.MainVehicle.Model3D);
                    playValue = 1.5f;
                }
                else if (inputService.GetButton(CButtons_POLARIS.WipersFast))
                {
                    SetSwitch(AudioConstants.Switch.Wiper_Washer_Velocity_3, vehicleService.MainVehicle.Model3D);
                    playValue = 2.0f;
                }

                // A non-zero speed restarts the coroutine, so changing speed resets the replay
                // timer.
                if (playValue != 0)
                {
                    StopAllCoroutines();
                    StartCoroutine(Co_PlayEvent(playValue));
                }
                else if (ObjectUtil.IsNotNull(wiperSound))
                {
                    StopAllCoroutines();
                    StopEvent(wiperSound, true);
                    wiperSound = null;
                }
            }
            else
            {
                OnStopAudio();
            }
        }

        private IEnumerator Co_PlayEvent(float speed)
        {
            // Any previous event is stopped first so only one wiper event handle is held.
            StopSound();
            wiperSound = PlayEvent(AudioConstants.Event.Wiper_Washer_On, vehicleService.MainVehicle.Model3D);
            
            // Speed never changes inside the loop and callers pass only non-zero values, so the
            // loop ends only through StopAllCoroutines.
            while (speed != 0)
            {
                yield return new WaitForSeconds(duration / speed);
                StopSound();
                wiperSound = PlayEvent(AudioConstants.Event.Wiper_Washer_On, vehicleService.MainVehicle.Model3D);
            }

            StopSound();
        }

        void IsWorking(DataBusObject obj)
        {
            _keyState = (int)obj.Value;

            // At key state -1 the sound and coroutines stop; any other value re-reads the buttons
            // so wipers held during ignition resume at once.
            if ((int)obj.Value == -1)
            {
                StopSound();
                StopAllCoroutines();
                return;
            }

            CheckInputAndChangeWiperStatus();
        }

        private void StopSound()
        {
            StopEvent(ref wiperSound, true);
        }

        protected override void FinalizeManager()
        {
            _keyState = 0;

            StopAllCoroutines();
            StopSound();

            // Removes every press and release subscription made in InitManager, plus the ignition
            // one.
            inputService.UnsubscribeButtonReleased(OnWiperInputChanged, CButtons_POLARIS.WipersSlow);
            inputService.UnsubscribeButtonReleased(OnWiperInputChanged, CButtons_POLARIS.WipersNormal);
            inputService.UnsubscribeButtonReleased(OnWiperInputChanged, CButtons_POLARIS.WipersFast);

            inputService.UnsubscribeButtonPressed(OnWiperInputChanged, CButtons_POLARIS.WipersSlow);
            inputService.UnsubscribeButtonPressed(OnWiperInputChanged, CButtons_POLARIS.WipersNormal);
            inputService.UnsubscribeButtonPressed(OnWiperInputChanged, CButtons_POLARIS.WipersFast);
            _databus.UnsubscribeOnChangeValue(DataBusKey.IgnitionKey, IsWorking);

            // The spawn handler is removed only when the vehicle service is present.
            if(ObjectUtil.IsNotNull(vehicleService))
                vehicleService.OnStartSpawn -= OnStopAudio;

            base.FinalizeManager();
        }
    }
}
