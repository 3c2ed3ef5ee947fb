/*
 * Moves wiper shader properties on a Renderer from its own clock instead of an Animator. While
 * play is true, Update starts UpdateWipers once, and each fixed step advances _time. The
 * fractional part of _time gives the place in the stroke, forward in the first half and reverse in
 * the second; the integer part counts cycles, and each new cycle brings a pause in which Sleep
 * eases the position to 0 for timeSleep seconds. After play turns off, the wiper runs to the next
 * cycle boundary, then fades position and intensities to zero, resets _time and ends the loop.
 * Start must run first, since it creates the renderer reference and property block the coroutines
 * use.
 */
using System.Collections;
using UnityEngine;

namespace TellaDor.Vehicles
{
    public class WiperManager : MonoBehaviour
    {        
        public float _speed = 1f;
        public float timeSleep = 1f;
        public float timeSleepStop = 1f;
        public float _wiperMaxIntensity = 1f;
        public float _wiperMinIntensity = 0.8f;
        /// <summary>
        /// Step size: each loop adds _suma * Time.deltaTime * _speed to _time. With the defaults
        /// and a 0.02 s delta that is 0.001, so one cycle takes 1000 steps.
        /// </summary>
        private float _suma = 0.05f;
        public bool play;
        public WiperState _wiperState;
        public float _time;
        private float _wiperIntensityForward = 1f;
        private float _wiperIntensityReverse = 1f;
        /// <summary>
        /// Last cycle index seen; the integer part of _time is compared with it to detect a new
        /// cycle.
        /// </summary>
        public int _cycles;
        
        private Renderer _renderer;
       
        private MaterialPropertyBlock _block;
        /// <summary>
        /// Keeps Sleep running; cleared at the top of each UpdateWipers loop.
        /// </summary>
        private bool _enabledSleep;
        /// <summary>
        /// Starts true, so SetStop does nothing until a stroke has run.
        /// </summary>
        private bool _stopSleep = true;
        private bool _stop;
        /// <summary>
        /// Cycle at which a stop takes effect: one past the cycle current when play turned off.
        /// </summary>
        private int _stopCycles;
        private float _wiperPosition;
        private bool _update;

        private void Start()
        {
            // Global shader value, so it reaches every material that reads WindshieldIntensity.
            Shader.SetGlobalFloat("WindshieldIntensity", 1);
            // Found on this object or its children; _renderer and _block must exist before
            // UpdateWipers calls SetProperties.
            _renderer = GetComponentInChildren<Renderer>();
            _block = new MaterialPropertyBlock();
        }

        private void Update()
        {
            if (play)
            {
                // _update is true while UpdateWipers loops, so only one runs at a time.
                if (!_update)
                {
                    StartCoroutine(nameof(UpdateWipers));
                }
            }
        }

        private IEnumerator UpdateWipers()
        {
            _update = true;
            while (_update)
            {
                _enabledSleep = false;
                // Example: _time 2.3 gives cycle 2, and if _cycles was 1 the wiper pauses and
                // eases toward 0 before continuing.
                int cycles = Mathf.FloorToInt(_time);
                if (_cycles != cycles)
                {
                    StartCoroutine("Sleep", _wiperPosition);
                    // The loop and _time stay still for timeSleep seconds while Sleep eases the
                    // position.
                    yield return new WaitForSeconds(timeSleep);
                    _cycles = cycles;
                }

                // The fractional part is the place in the stroke: 2.3 gives 0.3, a forward stroke
                // at position 0.6.
                var normalizedTime = _time % 1;

                SetWiperState(normalizedTime);
        
                switch (_wiperState)
                {
                    case WiperState.FORWARD:
                        SetForward(normalizedTime);
                        break;
                    case WiperState.REVERSE:
                        SetReverse(normalizedTime);
                        break;
                    case WiperState.STOP:
                        SetStop();
                        break;
                }

                CalculateIntensity();
                SetProperties("_WiperPosition", _wiperPosition);

                _time += _suma * Time.deltaTime * _speed;
                yield return new WaitForFixedUpdate();
            }
        }

        private void SetWiperState(float normalizedTime)
        {
            if (play)
            {
                _stop = false;
            }
            else
            {
                if (!_stop)
                {
                    _stop = true;
                    // Example: play turns off during cycle 4, so the stop waits until _cycles
                    // reaches 5, after the current cycle ends and the boundary pause has run.
                    _stopCycles = _cycles + 1;
                }

                if (_stopCycles.Equals(_cycles))
                {
                    _wiperState = WiperState.STOP;
                }
            }

            // A STOP reached above is kept; otherwise the state follows the half of the stroke.
            if (play || (!play && !_wiperState.Equals(WiperState.STOP)))
            {
                _stopSleep = false;
                
                if (normalizedTime >= 0 && normalizedTime <= 0.5f)
                {
                    _wiperState = WiperState.FORWARD;
                }
                else if (normalizedTime > 0.5f)
                {
                    _wiperState = WiperState.REVERSE;
                }
            }
        }

        private void SetStop()
        {
            if (_stopSleep)
                return;

            _stopSleep = true;
            StartCoroutine(nameof(SetStopSleep));
        }

        private IEnumerator SetStopSleep()
        {
            bool sleeping = false;
            while (!sleeping)
            {
                StartCoroutine("SleepStop", _wiperPosition);
                yield return new WaitForSeconds(timeSleepStop);
                StopCoroutine("SleepStop");
                sleeping = true;
                // Resets the clock and ends the loop, so a later play starts the stroke from its
                // beginning.
                _time = 0;
                _update = false;
            }
           
        }
        private void SetForward(float normalizedTime)
        {
            _wiperPosition = normalizedTime / 0.5f;
        }

        private void SetReverse(float normalizedTime)
        {
            normalizedTime -= 0.5f;
            _wiperPosition = 1 - (normalizedTime / 0.5f);
        }

        private void CalculateIntensity()
        {
            switch (_wiperState)
            {
                case WiperState.FORWARD:
                    _wiperIntensityForward = _wiperMaxIntensity;
                    SetProperties("_WiperIntensityForward", _wiperIntensityForward);

                    // Before the first cycle completes, the reverse intensity is left as it was.
                    if (_cycles <= 0) 
                        return;
                    // After that, the inactive stroke sits at the fixed minimum, 0.8 by default,
                    // instead of ramping.
                    _wiperIntensityReverse = _wiperMinIntensity;
                    SetProperties("_WiperIntensityReverse", _wiperIntensityReverse);

                    break;
                case WiperState.REVERSE:
                    _wiperIntensityReverse = _wiperMaxIntensity;
                    SetProperties("_WiperIntensityReverse", _wiperIntensityReverse);
                    _wiperIntensityForward = _wiperMinIntensity;
                    SetProperties("_WiperIntensityForward", _wiperIntensityForward);
            
                    break;
            }
        }
        
        private IEnumerator Sleep(float wiperPositionStartedLerping)
        {
            var timeStartedLerping = Time.time;
            _enabledSleep = true;
            // Runs until the next UpdateWipers loop clears _enabledSleep; Lerp clamps, so the
            // position holds at 0 if the pause outlasts timeSleep.
            while (_enabledSleep)
            {
                var timeSinceStarted = Time.time - timeStartedLerping;
                var percentage = timeSinceStarted / timeSleep;
                _wiperPosition = Mathf.Lerp(wiperPositionStartedLerping, 0f, percentage);
                SetProperties("_WiperPosition", _wiperPosition);
                yield return new WaitForFixedUpdate();
            }
        }

        private IEnumerator SleepStop(float wiperPositionStartedLerping)
        {
            var timeStartedLerping = Time.time;
            while (true)
            {
                var timeSinceStarted = Time.time - timeStartedLerping;
                var percentage = timeSinceStarted / timeSleepStop;
                _wiperPosition = Mathf.Lerp(wiperPositionStartedLerping, 0f, percentage);
                SetProperties("_WiperPosition", _wiperPosition);

                // Intensities fade from their last stored values over the same timeSleepStop
                // seconds as the position.
                var intensityForward = Mathf.Lerp(_wiperIntensityForward, 0f, percentage);
                SetProperties("_WiperIntensityForward", intensityForward);

                var intensityReverse = Mathf.Lerp(_wiperIntensityReverse, 0f, percentage);
                SetProperties("_WiperIntensityReverse", intensityReverse);
                
                yield return new WaitForFixedUpdate();
            }
        }

        //Set shader properties to vehicle.
        private void SetProperties(string stringValue, float value)
        {
            // Reads the current block first, so properties set earlier stay in place.
            _renderer.GetPropertyBlock(_block);
            _block.SetFloat(stringValue, value);
            _renderer.SetPropertyBlock(_block);
        }
    }
}
