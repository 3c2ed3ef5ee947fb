/*
 * Plays or stops every Animator in the main vehicle from three input actions and the ignition
 * value, and mirrors the wiper motion into shader properties on the vehicle's main skinned mesh.
 * The input side works as in VehicleWiperManager: each trigger picks a status from 0 to 3, gates
 * it on ignition and either plays all animators at the mapped speed, setting play, or idles them.
 * Each frame, Update reads the first animator's state on its Wipers layer. It keeps that state's
 * normalized time and whether it is Idle or WipersPause, and while play is true it starts
 * UpdateWipers once. That coroutine turns the normalized time into a stroke position and two
 * intensities on each fixed step, and eases the position toward 0 during pauses. On return to
 * Idle, SetStop fades the position and intensities to zero over timeSleepStop. The coroutines
 * share these fields rather than passing values.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TellaDor.Services;
using UnityEngine;
using Zenject;

namespace TellaDor.Vehicles
{
    public class VehicleWiperManagerAnimation : MonoBehaviour, IVehicleWiperManager, IInitializable, IDisposable
    {
        public event Action<Animator> OnPlayWiper;
        public event Action OnStopWiper;

        /// <summary>
        /// Prefix for the warning log below.
        /// </summary>
        private readonly string logTag = nameof(VehicleWiperManagerAnimation);

        [Inject]
        private IInputService inputService;
        [Inject]
        private VehicleDynamics.IVehicleService vehicleService;
        [Inject]
        private TellaDor.Services.IDataBusService dataBusService;
        /// <summary>
        /// Every Animator in the main vehicle; the first one is the timing reference for Update and
        /// the one GetMainAnimator returns.
        /// </summary>
        private Animator[] animators;
        private bool initialized;
        private VehicleMeshDescriptor _vehicleMeshDescriptor;

        public float slowVelocity = 0.5f;
        public float midVelocity = 1f;
        public float fastVelocity = 1.5f;

        private Dictionary<int, float> wiperStatusToVelocity = new Dictionary<int, float>();

        private int wiperStatus = 0;
        private const int WiperSlowActionName = 34;
        private const int WiperMidActionName = 35;
        private const int WiperFastActionName = 36;
        private const string AnimationBoolName = "Animate";

        /// <summary>
        /// Ignition gate: any negative value, including this initial -1, forces status 0.
        /// </summary>
        private int _keyState = -1;

        public void Initialize()
        {
            initialized = false;
            InitDictionary();
            SubscribeToInput();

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
            if (initialized || !vehicleService.IsServiceReady)
            {
                return;
            }

            // Its main skinned mesh is the renderer SetProperties writes to, so it must be present
            // before the shader coroutines run.
            _vehicleMeshDescriptor = vehicleService.MainVehicle.GetComponentInVehicle<VehicleMeshDescriptor>();

            animators = vehicleService.MainVehicle.GetComponentsInVehicle<Animator>();
            if (ObjectUtil.IsNotNull(animators))
            {
                // Every animator found gets the same Animate flag here and the same speed when
                // playing.
                for (int i = 0; i < animators.Length; i++) 
                    animators[i].SetBool(AnimationBoolName, false);
            }
            else
            {
                Debug.LogWarning($"{logTag} Animator is null in {vehicleService.MainVehicle.Id}");
            }

            // Comprueba los valores iniciales.
            CheckInputAndChangeWiperStatus();

            vehicleService.OnCompletedSpawn += OnCompletedSpawn;
            vehicleService.OnStartSpawn += GoToIdleAnimation;

            if (ObjectUtil.IsNotNull(dataBusService))
            {
                dataBusService.SubscribeOnChangeValue(DataBusKey.IgnitionKey, IndicatorsAnimation);
            }
            
            WindshieldManager.GetGlassMaterial(_vehicleMeshDescriptor.mainSkinnedMesh);
            // SetProperties needs this block; Update can start the shader coroutine on a later
            // frame once animators is set and play is true.
            _block = new MaterialPropertyBlock();

            initialized = true;
        }

        private void IndicatorsAnimation(DataBusObject dataBusObject)
        {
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
            if (_keyState < 0)
                wiperStatus = 0;

            var velocity = wiperStatusToVelocity[wiperStatus];
            AnimateWiperWithVelocity(velocity);
        }

        private int GetWiperStatusByInput()
        {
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
            // Ends UpdateWipers, Sleep, SetStopSleep and SleepStop if any is running.
            StopAllCoroutines();
        }

        private void UnSubscribeInput()
        {
            inputService.UnsubscribeButtonReleased(OnWiperInputChanged, WiperSlowActionName);
            inputService.UnsubscribeButtonReleased(OnWiperInputChanged, WiperMidActionName);
            inputService.UnsubscribeButtonReleased(OnWiperInputChanged, WiperFastActionName);
            inputService.UnsubscribeButtonPressed(OnWiperInputChanged, WiperSlowActionName);
            inputService.UnsubscribeButtonPressed(OnWiperInputChanged, WiperMidActionName);
            inputService.UnsubscribeButtonPressed(OnWiperInputChanged, WiperFastActionName);

            if (ObjectUtil.IsNotNull(vehicleService))
            {
                vehicleService.OnCompletedSpawn -= OnCompletedSpawn;
                vehicleService.OnStartSpawn -= GoToIdleAnimation;
            }
        }

        public Animator GetMainAnimator()
        {
            // First animator, or null when none was found.
            return ObjectUtil.IsNotNull(animators) && animators.Length > 0 ? animators[0] : null;
        }

        private void PlayAnimation(float velocity)
        {
            if (ObjectUtil.IsNotNull(animators))
            {
                for (int i = 0; i < animators.Length; i++) {
                    animators[i].SetBool(AnimationBoolName, true);
                    animators[i].speed = velocity;
                }
            }

            
            // Lets Update start the shader coroutine; it is set even when no animator was found,
            // though Update then returns early.
            play = true;
            if (ObjectUtil.IsNotNull(animators) && animators.Length > 0)
                OnPlayWiper?.Invoke(animators[0]);
        }

        private void StopAnimation()
        {
            GoToIdleAnimation();
            // Stops Update from restarting the coroutine; a running UpdateWipers ends only when
            // SetStop sees the Idle state.
            play = false;
            OnStopWiper?.Invoke();
        }

        private void GoToIdleAnimation()
        {
            if (ObjectUtil.IsNotNull(animators))
            {
                for (int i = 0; i < animators.Length; i++) 
                    animators[i].SetBool(AnimationBoolName, false);
            }
        }
        
        public bool play;
        public WiperState _wiperState;
        public float _speed = 1f;
        /// <summary>
        /// Normalized time of the first animator's current Wipers-layer state, refreshed every
        /// Update and read by the coroutines.
        /// </summary>
        public float _time;
        public float timeSleep = 1f;
        public float timeSleepStop = 1f;
        /// <summary>
        /// Bounds for the ramp of the inactive stroke's intensity in SetIntensity.
        /// </summary>
        public float _wiperMaxIntensity = 1f; 
        public float _wiperMinIntensity = 0.95f;
        /// <summary>
        /// Last intensities written; SleepStop fades from these to zero.
        /// </summary>
        private float _wiperIntensityForward = 1f;
        private float _wiperIntensityReverse = 1f;
      
        private MaterialPropertyBlock _block;
        private bool _idle;
        /// <summary>
        /// Stroke position sent to the shader as _WiperPosition: 0 at the start of the forward half
        /// and 1 at its end.
        /// </summary>
        private float _wiperPosition;
        /// <summary>
        /// True while UpdateWipers is looping, so Update starts at most one.
        /// </summary>
        private bool _update;
        private bool _isSleep;
        /// <summary>
        /// True while one Sleep coroutine eases a pause; Sleep keeps running until this is cleared.
        /// </summary>
        private bool _isInsideSleep;
        /// <summary>
        /// True from each coroutine start until the first reverse half, so the reverse intensity is
        /// left alone during the first forward stroke.
        /// </summary>
        private bool _isFirstTime;
        /// <summary>
        /// Starts true, so SetStop does nothing until a non-idle step has run; this keeps the Idle
        /// state at startup from fading the shader.
        /// </summary>
        private bool _stopSleep = true;

        public enum WiperState
        {
            STOP,
            FORWARD,
            REVERSE
        };
        
        private void Update()
        {
            if (animators == null || animators.Length == 0) 
                return;

            if (ObjectUtil.IsNull(animators[0])) 
                return;
            
            // Holds the whole state info of the first animator on the layer named Wipers, despite
            // the variable name.
            var normalizedTime = animators[0].GetCurrentAnimatorStateInfo(animators[0].GetLayerIndex("Wipers"));
            _idle = normalizedTime.IsName("Idle");
            
            // Entering Idle while running sets STOP once; the state check keeps SetStop from being
            // called again every frame.
            if (_idle && _wiperState != WiperState.STOP)
            {
                _wiperState = WiperState.STOP;
                SetStop();
            }

            _time = normalizedTime.normalizedTime;

            // While not playing, _isSleep keeps its last value.
            if (!play) 
                return;
            
         
            _isSleep = normalizedTime.IsName("WipersPause");
            
            if (!_update)
            {
                // Started by name, so StopCoroutine by name and StopAllCoroutines can end it.
                StartCoroutine(nameof(UpdateWipers));
            }
        }

        private IEnumerator UpdateWipers()
        {
            _isFirstTime = true;
            _update = true;
            while (_update)
            {
                
                // During the WipersPause state, one Sleep coroutine eases the position toward 0
                // while this loop waits fixed steps until the pause ends.
                if (_isSleep)
                {
                    if (!_isInsideSleep)
                    {
                        _isInsideSleep = true;
                        StartCoroutine(nameof(Sleep),_wiperPosition);
                    }
                    while (_isSleep)
                    {
                        yield return new WaitForFixedUpdate();
                    }
                }

                // Clearing this ends Sleep on its next step and lets the next pause start a new
                // one.
                _isInsideSleep = false;
                
                // Order matters: the state and position come from _time, the intensities use them,
                // and then the position is written.
                SetWiperState(_time);
                SetIntensity();
                SetProperties("_WiperPosition", _wiperPosition);
                
                yield return new WaitForFixedUpdate();
            }
        }
        
        private void SetWiperState(float normalizedTime)
        {
            if (!_idle)
            {
                // Any non-idle step re-arms SetStop for the next return to Idle.
                _stopSleep = false;

                // Example: _time 0.25 gives FORWARD and position 0.5, and 0.75 gives REVERSE and
                // position 0.5. Exactly 0.5 is still FORWARD, at position 1.
                if (normalizedTime >= 0 && normalizedTime <= 0.5f)
                {
                    _wiperState = WiperState.FORWARD;
                    SetForward(_time);
                }
                else if (normalizedTime > 0.5f)
                {
                    _wiperState = WiperState.REVERSE;
                    SetReverse(_time);
                    if (_isFirstTime)
                        _isFirstTime = false;
                }
            }
        }
        
        private void SetStop()
        {
            if (_stopSleep)
                return;

            _stopSleep = true;
            // Ends the UpdateWipers loop at its next check; Update may start it again while play
            // is true.
            _update = false;
            StartCoroutine(nameof(SetStopSleep));
        }

        private IEnumerator SetStopSleep()
        {
            bool sleeping = false;
            while (!sleeping)
            {
                // SleepStop runs for timeSleepStop seconds and is then stopped by name; the outer
                // loop runs only once.
                StartCoroutine(nameof(SleepStop), _wiperPosition);
                yield return new WaitForSeconds(timeSleepStop);
                
                StopCoroutine(nameof(SleepStop));
                sleeping = true;
            }
           
        }
        /// <summary>
        /// percentage climbs from 0 over timeSleepStop seconds, and Mathf.Lerp clamps it at 1, so
        /// all three values settle at 0. Example: a start position of 0.6 with timeSleepStop 1
        /// gives 0.3 after half a second.
        /// </summary>
        private IEnumerator SleepStop(float wiperPositionStartedLerping)
        {
            float timeStartedLerping = Time.time;
            while (true)
            {
                var timeSinceStarted = Time.time - timeStartedLerping;
                var percentage = timeSinceStarted / timeSleepStop;
                _wiperPosition = Mathf.Lerp(wiperPositionStartedLerping, 0f, percentage);
                SetProperties("_WiperPosition", _wiperPosition);

                var intensityForward = Mathf.Lerp(_wiperIntensityForward, 0f, percentage);
                SetProperties("_WiperIntensityForward", intensityForward);

                var intensityReverse = Mathf.Lerp(_wiperIntensityReverse, 0f, percentage);
                SetProperties("_WiperIntensityReverse", intensityReverse);
                
                yield return new WaitForFixedUpdate();
            }
        }

        private void SetForward(float normalizedTime)
        {
            // Maps the forward half, 0 to 0.5, onto 0 to 1.
            _wiperPosition = normalizedTime / 0.5f;
        }

        private void SetReverse(float normalizedTime)
        {
            // Maps the reverse half, 0.5 to 1, onto 1 to 0; for example 0.6 gives 0.8.
            normalizedTime -= 0.5f;
            _wiperPosition = 1 - (normalizedTime / 0.5f);
        }

        private void SetIntensity()
        {
            // The active stroke's intensity is held at max while the other ramps with the
            // position. With the defaults 1 and 0.95, forward at position 0.5 sets reverse to
            // 0.975, and reverse at position 0.5 sets forward to 0.975.
            switch (_wiperState)
            {
                case WiperState.FORWARD:
                    _wiperIntensityForward = _wiperMaxIntensity;
                    SetProperties("_WiperIntensityForward", _wiperIntensityForward);

                    // Skipped on the first forward stroke, leaving the reverse value as it was.
                    if (_isFirstTime) 
                        return;
                    _wiperIntensityReverse = Mathf.Lerp(_wiperMaxIntensity, _wiperMinIntensity, _wiperPosition);
                    SetProperties("_WiperIntensityReverse", _wiperIntensityReverse);

                    break;
                case WiperState.REVERSE:
                    _wiperIntensityReverse = _wiperMaxIntensity;
                    SetProperties("_WiperIntensityReverse", _wiperIntensityReverse);
                    _wiperIntensityForward = Mathf.Lerp(_wiperMinIntensity, _wiperMaxIntensity, _wiperPosition);
                    SetProperties("_WiperIntensityForward", _wiperIntensityForward);
                    
                    break;
            }
        }

        private IEnumerator Sleep(float wiperPositionStartedLerping)
        {
            while (_isInsideSleep)
            {
                // Eases from the position at pause start to 0, using the pause state's normalized
                // time. A start of 0.4 with _time 0.5 gives 0.2, and Lerp clamps past 1.
                _wiperPosition = Mathf.Lerp(wiperPositionStartedLerping, 0f, _time);
                SetProperties("_WiperPosition", _wiperPosition);
                yield return new WaitForFixedUpdate();
            }
        }
        
        //Set shader properties to vehicle.
        private void SetProperties(string stringValue, float value)
        {
            // Reading the current block first keeps the other wiper properties already set on the
            // renderer.
            _vehicleMeshDescriptor.mainSkinnedMesh.GetPropertyBlock(_block);
            _block.SetFloat(stringValue, value);
            _vehicleMeshDescriptor.mainSkinnedMesh.SetPropertyBlock(_block);
        }
    }
}
