/*
 * Shows current and average fuel consumption, refreshed once per second while the vehicle is at
 * sufficient speed. Update polls the SufficientSpeed telemetry value, and only when it differs
 * from the stored flag does OnSufficientSpeed store it and re-evaluate both readouts. Each readout
 * either starts a coroutine that rewrites its text from telemetry, or stops the running one and
 * blanks the text. Both readouts are blanked when the engine is not running.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using TellaDor.Events;
using TellaDor.Models.Cockpit;
using TellaDor.Services;
using TellaDor.Services.Network.Messages;
using TellaDor.Services.Telemetry;
using TellaDor.Services.TimeService;
using TellaDor.Services.Training;
using UnityEngine;
using UnityEngine.UI;
using VehicleDynamics;
using Zenject;

namespace TellaDor.HUD
{
    public class HCOM_PI_ConsumptionText : GenericPanelHandlerPI
    {
        private HDES_PI_ConsumptionText _consumptionDescriptor;

        private bool _sufficientSpeed;
        private IEnumerator<float> _fuelCoroutine;
        private IEnumerator<float> _avgFuelCoroutine;

        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            _consumptionDescriptor = (HDES_PI_ConsumptionText)descriptor;
            base.InitializeComponent(screen, descriptor);
            Initialized = true;
        }

        protected override void Update()
        {
            base.Update();
            
            float value;
            if (_telemetryService.TryGetValue(TelemetryId.SufficientSpeed, out value))
            {
                // Telemetry encodes the flag as a float; only exactly 1 counts as true, so any
                // other value reads as insufficient speed.
                bool sufficientSpeed = value == 1f;
                if (sufficientSpeed!= _sufficientSpeed)
                {
                    OnSufficientSpeed(sufficientSpeed);
                }
            }
        }

        private void OnSufficientSpeed(bool data)
        {
            _sufficientSpeed = data;
            SetFuelConsumption();
            SetAverageFuelConsumption();
        }

        private void SetFuelConsumption()
        {
            if (IsEngineRunning)
            {
                if (_sufficientSpeed)
                {
                    _fuelCoroutine = coroutineService?.StartCoroutine(this, SetFuelCoroutine(1f));
                }
                else
                {
                    // Stops the coroutine stored by the last start, if any, before blanking the
                    // text.
                    if (ObjectUtil.IsNotNull(_fuelCoroutine))
                    {
                        coroutineService?.StopCoroutine(this, _fuelCoroutine);
                    }
                    _consumptionDescriptor.CurrentConsumptionText.text = string.Empty;
                }
            }
            else 
            {
                _consumptionDescriptor.CurrentConsumptionText.text = string.Empty;
            }
        }

        private IEnumerator<float> SetFuelCoroutine(float seconds)
        {
            // && binds tighter than ||, so the loop keeps running while the engine runs or while
            // KeyState is 0.
            while (IsEngineRunning || KeyState == 0 && !IsEngineRunning)
            {
                // Falls back to 0 when the value is unavailable. The 00.0 format pads to two
                // integer digits with one decimal, so 5.67 shows as 05.7.
                float currentConsumption = this.GetValue<float>(TelemetryId.FuelConsumption, 0f);
                _consumptionDescriptor.CurrentConsumptionText.text = $"{currentConsumption:00.0}";
                yield return CoroutineUtils.WaitForSeconds(seconds);
            }
        }

        private void SetAverageFuelConsumption()
        {
            if (IsEngineRunning)
            {
                if (_sufficientSpeed)
                {
                    _avgFuelCoroutine = coroutineService.StartCoroutine(this, SetAvgFuelCoroutine(1f));
                }
                else
                {
                    if (ObjectUtil.IsNotNull(_avgFuelCoroutine))
                    {
                        coroutineService?.StopCoroutine(this, _avgFuelCoroutine);
                    }
                    _consumptionDescriptor.AVGConsumptionText.text = string.Empty;
                }
            }
            else 
            {
                _consumptionDescriptor.AVGConsumptionText.text = string.Empty;
            }
        }

        private IEnumerator<float> SetAvgFuelCoroutine(float seconds)
        {
            // Same loop rule and format as the current-consumption coroutine, but it reads the
            // average value instead.
            while (IsEngineRunning || KeyState == 0 && !IsEngineRunning)
            {
                float avgConsumption = this.GetValue<float>(TelemetryId.AverageFuelConsumption, 0f);
                _consumptionDescriptor.AVGConsumptionText.text = $"{avgConsumption:00.0}";
                yield return CoroutineUtils.WaitForSeconds(seconds);
            }
        }
    }
}
