/*
 * Drives the ammeter, brake-pressure and diesel-exhaust needles to scripted positions rather than
 * measured ones. Each move starts a coroutine from NeedleHandler.SimulatedRotation on the
 * coroutine service, with this object as owner. Positions are given as a percentage of each
 * needle's MinValue..MaxValue range. InitialState must run first: it parks the needles at 0 and
 * caches the ammeter and exhaust targets that IndicatorsAnimation reuses later, which otherwise
 * stay at 0. A needle whose Pivot is missing is skipped everywhere.
 */
using TellaDor.Services;
using UnityEngine;
using Zenject;
using TellaDor.Services.Telemetry;

namespace TellaDor.HUD
{
    public class FakeNeedles
    {
        private HDES_TP_FakeNeedles _descriptor;
        protected IInputService _inputService;
        protected ICoroutineService _coroutineService;

        /// <summary>
        /// Cached 50% and 85% points of the ammeter and exhaust ranges. Only InitialState fills
        /// them, and only for needles whose Pivot exists.
        /// </summary>
        float AmmeterMidValue;
        float DieselExhaustMidValue;

        public FakeNeedles(HDES_TP_FakeNeedles descriptor, IInputService inputService, ICoroutineService coroutineService)
        {
            _descriptor = descriptor;
            _inputService = inputService;
            _coroutineService = coroutineService;
        }

        internal void InitialState(NeedleHandler needleHandler)
        {
            if(ObjectUtil.IsNotNull(_descriptor.AmmeterNeedle.Pivot))
            {
                _coroutineService.StartCoroutine(this, needleHandler.SimulatedRotation(_descriptor.AmmeterNeedle, () => { return 0; }));
                AmmeterMidValue = CalculatePercentageValue(_descriptor.AmmeterNeedle, 50);
            }

            if(ObjectUtil.IsNotNull(_descriptor.BrakePressureNeedle.Pivot))
            {
                _coroutineService.StartCoroutine(this, needleHandler.SimulatedRotation(_descriptor.BrakePressureNeedle, () => { return 0; }));
            }

            if(ObjectUtil.IsNotNull(_descriptor.DieselExhaustNeedle.Pivot))
            {
                _coroutineService.StartCoroutine(this, needleHandler.SimulatedRotation(_descriptor.DieselExhaustNeedle, () => { return 0; }));
                DieselExhaustMidValue = CalculatePercentageValue(_descriptor.DieselExhaustNeedle, 85);
            }
        }

        internal void SetBrakeNeedle(float value, bool isEngineRunning, NeedleHandler needleHandler)
        {
            // With the engine running, the input is mapped linearly between the 5% and 75% points
            // of the range. On a 0..100 needle an input of 0 gives 5, 0.5 gives 0.5*70+5 = 40, and
            // 1 gives 75. With the engine off the needle returns to the 5% point. A missing Pivot
            // matches neither branch.
            if(ObjectUtil.IsNotNull(_descriptor.BrakePressureNeedle.Pivot) && isEngineRunning)
            {
                var needle = _descriptor.BrakePressureNeedle;
                //5f = min, 75f = max
                value = value*(CalculatePercentageValue(needle, 75) - CalculatePercentageValue(needle, 5)) + CalculatePercentageValue(needle, 5);
                _coroutineService.StartCoroutine(this, needleHandler.SimulatedRotation(_descriptor.BrakePressureNeedle, () => { return value; }));
            }
            else if(ObjectUtil.IsNotNull(_descriptor.BrakePressureNeedle.Pivot) && !isEngineRunning)
            {
                _coroutineService.StartCoroutine(this, needleHandler.SimulatedRotation(_descriptor.BrakePressureNeedle, () => { return CalculatePercentageValue(_descriptor.BrakePressureNeedle, 5); }));
            }
        }

        internal void IndicatorsAnimation(int _keyState, bool isEngineRunning, NeedleHandler needleHandler)
        {
            // A key above 0 shows the ignition-on pose: ammeter at 50%, brake at 5%, exhaust at
            // 85%. Key 0 with the engine off moves only the ammeter, to 33%. Key -1 resets
            // everything to 0 through InitialState, which also recomputes the cached targets. Any
            // other combination, such as key 0 with the engine running, leaves the needles where
            // they are.
            if(_keyState > 0)
            {
                if(ObjectUtil.IsNotNull(_descriptor.AmmeterNeedle.Pivot))
                {
                    _coroutineService.StartCoroutine(this, needleHandler.SimulatedRotation(_descriptor.AmmeterNeedle, () => { return AmmeterMidValue; }));
                }

                if(ObjectUtil.IsNotNull(_descriptor.BrakePressureNeedle.Pivot))
                {
                    _coroutineService.StartCoroutine(this, needleHandler.SimulatedRotation(_descriptor.BrakePressureNeedle, () => { return CalculatePercentageValue(_descriptor.BrakePressureNeedle, 5); }));
                }

                if(ObjectUtil.IsNotNull(_descriptor.DieselExhaustNeedle.Pivot))
                {
                    _coroutineService.StartCoroutine(this, needleHandler.SimulatedRotation(_descriptor.DieselExhaustNeedle, () => { return DieselExhaustMidValue; }));
                }
            }
            else if(_keyState == 0 && !isEngineRunning)
            {
                if(ObjectUtil.IsNotNull(_descriptor.AmmeterNeedle.Pivot))
                { 
                    _coroutineService.StartCoroutine(this, needleHandler.SimulatedRotation(_descriptor.AmmeterNeedle, () => { return CalculatePercentageValue(_descriptor.AmmeterNeedle, 33); }));
                }
            }
            else if(_keyState == -1)
            {
                InitialState(needleHandler);  
            }
        }

        private float CalculatePercentageValue(AbstractHComponentDescriptor.Needle needle, float percentage)
        {    
            // The result equals MinValue + (MaxValue - MinValue) * percentage / 100. For 50 on a
            // 20..120 needle, _odds is 2 and the result is 100/2 + 20 = 70. A percentage of 0
            // returns MinValue before _odds would be built from 1/0.
            if(percentage == 0)
            {
                return needle.MinValue;
            }

            float _odds = 1/(percentage/100);
            
            return (float)((needle.MaxValue - needle.MinValue)/_odds) + needle.MinValue;
        }
    }
}
