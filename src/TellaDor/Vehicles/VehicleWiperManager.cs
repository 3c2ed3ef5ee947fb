/*
 * Plays or stops the wiper Animator of the main vehicle from three input actions and the ignition
 * value on the data bus. Zenject calls Initialize, which subscribes to presses and releases,
 * builds the status-to-speed map and waits for the vehicle service. OnReady looks up the
 * WiperDescriptor, places a dummy under each wiper, takes its animator, checks the state once and
 * subscribes to spawn and ignition events. Every trigger ends in CheckInputAndChangeWiperStatus,
 * which picks a status from 0 to 3, maps it to a speed, plays or idles the animator, and raises
 * OnPlayWiper or OnStopWiper. Dispose removes the subscriptions.
 */
using System;
using System.Collections.Generic;
using TellaDor.Services;
using UnityEngine;
using Zenject;

namespace TellaDor.Vehicles
{
    public class VehicleWiperManager : MonoBehaviour, IVehicleWiperManager, IInitializable, IDisposable
    {
        public event Action<Animator> OnPlayWiper;
        public event Action OnStopWiper;

        [Inject]
        private IInputService inputService;
        [Inject]
        private VehicleDynamics.IVehicleService vehicleService;
        [Inject]
        private TellaDor.Services.IDataBusService dataBusService;
        private Animator animator;
        private bool initialized;
        private WiperDescriptor _descriptor;

        public float slowVelocity = 0.5f;
        public float midVelocity = 1f;
        public float fastVelocity = 1.5f;

        /// <summary>
        /// Maps status 0 to 3 to animator speed; it is filled from the inspector speeds once in
        /// Initialize, so later edits to those fields are not seen.
        /// </summary>
        private Dictionary<int, float> wiperStatusToVelocity = new Dictionary<int, float>();

        private int wiperStatus = 0;
        /// <summary>
        /// Integer action ids that the input service is queried and subscribed with.
        /// </summary>
        private const int WiperSlowActionName = 34;
        private const int WiperMidActionName = 35;
        private const int WiperFastActionName = 36;
        private const string AnimationBoolName = "Animate";

        /// <summary>
        /// Last ignition value from the data bus. While it is negative, including the initial -1
        /// before any value arrives, the status is forced to 0.
        /// </summary>
        private int _keyState = -1;

        public void Initialize()
        {
            initialized = false;
            // Input handlers are live before the vehicle is ready; until then _keyState is -1, so
            // any input only stops the wiper, and the animator calls are null-checked.
            SubscribeToInput();
            InitDictionary();

            if (vehicleService.IsServiceReady)
            {
                OnReady(null);
            }
            else
            {
                vehicleService.OnServiceReady += OnReady;
            }
        }

        private void SubscribeToInput()
        {
            inputService.SubscribeButtonReleased(OnWiperInputChanged, WiperSlowActionName);
            inputService.SubscribeButtonReleased(OnWiperInputChanged, WiperMidActionName);
            inputService.SubscribeButtonReleased(OnWiperInputChanged, WiperFastActionName);
            inputService.SubscribeButtonPressed(OnWiperInputChanged, WiperSlowActionName);
            inputService.SubscribeButtonPressed(OnWiperInputChanged, WiperMidActionName);
            inputService.SubscribeButtonPressed(OnWiperInputChanged, WiperFastActionName);
        }

        private void OnReady(IService service)
        {
            // Guards against running twice, for example when the ready event fires after the
            // immediate call.
            if (initialized || !vehicleService.IsServiceReady)
            {
                return;
            }

            _descriptor = vehicleService.MainVehicle.GetComponentInVehicle<WiperDescriptor>();
            // Without a descriptor the input is dropped and initialized is set, so later ready
            // events do nothing; spawn and ignition events are then never subscribed.
            if (_descriptor == null)
            {
                UnSubscribeInput();
                initialized = true;
                return;
            }

            foreach (var wiper in _descriptor.wipers)
            {
                if (ObjectUtil.IsNull(wiper.wiperDummy))
                {
                    Debug.LogWarning("Falta el wiperDummy!!!!! correspondiente a " + wiper.wiper.name);
                    continue;
                }

                // Each dummy is created at the descriptor's origin. SetParent keeps its world pose
                // by default, so it stays there in world space and then follows the wiper.
                var newWipDummy = Instantiate(wiper.wiperDummy, _descriptor.transform);
                newWipDummy.transform.localPosition = Vector3.zero;
                newWipDummy.transform.localRotation = Quaternion.identity;
                newWipDummy.transform.SetParent(wiper.wiper.transform);
            }

            animator = _descriptor.WiperAnimator;
            if (animator)
            {
                // Starts idle until the status check below.
                animator.SetBool(AnimationBoolName, false);
            }
            else
            {
                Debug.LogWarning($"Animator is null in {vehicleService.MainVehicle.Id}");
            }

            // Comprueba los valores iniciales.
            CheckInputAndChangeWiperStatus();

            // A spawn start drops the animator to idle; a completed spawn re-reads the buttons.
            vehicleService.OnCompletedSpawn += OnCompletedSpawn;
            vehicleService.OnStartSpawn += GoToIdleAnimation;

            if (ObjectUtil.IsNotNull(dataBusService))
            {
                dataBusService.SubscribeOnChangeValue(DataBusKey.IgnitionKey, IndicatorsAnimation);
            }

            initialized = true;
        }

        private void IndicatorsAnimation(DataBusObject dataBusObject)
        {
            // The value must be a boxed int, or the cast throws.
            _keyState = (int) dataBusObject.Value;
            CheckInputAndChangeWiperStatus();
        }

        private void OnCompletedSpawn()
        {
            CheckInputAndChangeWiperStatus();
        }

        private void InitDictionary()
        {
            wiperStatusToVelocity.Add(0, 0f);
            wiperStatusToVelocity.Add(1, slowVelocity);
            wiperStatusToVelocity.Add(2, midVelocity);
            wiperStatusToVelocity.Add(3, fastVelocity);
        }

        private void OnWiperInputChanged(InputEventData inputEventData)
        {
            CheckInputAndChangeWiperStatus();
        }

        private void CheckInputAndChangeWiperStatus()
        {
            wiperStatus = GetWiperStatusByInput();
            // Example: with the fast button held but _keyState still -1, the status is 0, the
            // speed is 0 and the wiper stops.
            if (_keyState < 0)
                wiperStatus = 0;

            var velocity = wiperStatusToVelocity[wiperStatus];
            AnimateWiperWithVelocity(velocity);
        }

        private int GetWiperStatusByInput()
        {
            // Checked fastest first, so holding slow and fast together gives 3.
            if (inputService.GetButton(WiperFastActionName))
                return 3;

            if (inputService.GetButton(WiperMidActionName))
                return 2;

            if (inputService.GetButton(WiperSlowActionName))
                return 1;

            return 0;
        }

        private void AnimateWiperWithVelocity(float velocity)
        {
            // Only a positive speed plays, so an inspector speed of 0 or less makes that status
            // stop like status 0.
            if (velocity > 0)
            {
                PlayAnimation(velocity);
            }
            else
            {
                StopAnimation();
            }
        }

        public int GetWiperStatus()
        {
            return wiperStatus;
        }

        public void Dispose()
        {
            UnSubscribeInput();
            if (ObjectUtil.IsNotNull(dataBusService))
            {
                dataBusService.UnsubscribeOnChangeValue(DataBusKey.IgnitionKey, IndicatorsAnimation);
            }

            wiperStatusToVelocity.Clear();
            wiperStatusToVelocity = null;
        }

        private void UnSubscribeInput()
        {
            inputService.UnsubscribeButtonReleased(OnWiperInputChanged, WiperSlowActionName);
            inputService.UnsubscribeButtonReleased(OnWiperInputChanged, WiperMidActionName);
            inputService.UnsubscribeButtonReleased(OnWiperInputChanged, WiperFastActionName);
            inputService.UnsubscribeButtonPressed(OnWiperInputChanged, WiperSlowActionName);
            inputService.UnsubscribeButtonPressed(OnWiperInputChanged, WiperMidActionName);
            inputService.UnsubscribeButtonPressed(OnWiperInputChanged, WiperFastActionName);

            // Also reached from OnReady when there is no descriptor, where these handlers were
            // never added; removing them then has no effect.
            if (ObjectUtil.IsNotNull(vehicleService))
            {
                vehicleService.OnCompletedSpawn -= OnCompletedSpawn;
                vehicleService.OnStartSpawn -= GoToIdleAnimation;
            }
        }

        public Animator GetMainAnimator()
        {
            return animator;
        }

        private void PlayAnimation(float velocity)
        {
            if (!animator)
                return;

            animator.SetBool(AnimationBoolName, true);
            // Animator.speed scales playback of every layer of this animator.
            animator.speed = velocity;
            // Listeners receive the animator that was just started.
            if (animator && ObjectUtil.IsNotNull(OnPlayWiper))
            {
                OnPlayWiper(animator);
            }
        }

        private void StopAnimation()
        {
            GoToIdleAnimation();
            if (ObjectUtil.IsNotNull(OnStopWiper))
            {
                OnStopWiper();
            }
        }

        private void GoToIdleAnimation()
        {
            if (animator)
            {
                animator.SetBool(AnimationBoolName, false);
            }
        }
    }
}
