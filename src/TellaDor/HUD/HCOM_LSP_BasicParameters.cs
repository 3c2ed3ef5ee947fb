/*
 * Drives the LSP basic-parameter panel: speed and fork-height LED digits, fuel, water-temperature
 * and battery bars, and a minutes:seconds travel timer. Bus handlers cache the latest speed and
 * time and redraw, while fork height is polled every physics step from the vehicle's lifter
 * component once the vehicle is ready. Every readout is gated by one condition, true while the
 * engine runs, while _isIgnitionKey is set or while _keyState is 0; otherwise digits are switched
 * off and bars get zero. Ignition value 0 with the engine off plays a two-second all-full display,
 * after which the bars are redrawn from the bus values by DisplayIndicators; ignition -1 forces
 * everything dark.
 */
using System.Collections;
using System.Collections.Generic;
using Services;
using TellaDor.Services;
using UnityEngine;
using VehicleDynamics;

namespace TellaDor.HUD
{
    public class HCOM_LSP_BasicParameters : GenericPanelHandler
    {
        /// <summary>
        /// Last speed taken from a Velocity bus object; reset to 0 by the indicator methods.
        /// </summary>
        private float _velocity;
        private float _fuelFill;
        private float _engineTemperature;
        /// <summary>
        /// Last travel time in seconds taken from a TimeTravelInSeconds object.
        /// </summary>
        private float _timeTravel;
        private bool _isEngineRunning;
        /// <summary>
        /// Set only by ForceDisplayIndicators; while true it opens the display gate even with the
        /// engine off.
        /// </summary>
        private bool _isIgnitionKey;
        /// <summary>
        /// Raw IgnitionKey integer; starts at 0, which already satisfies the display gate.
        /// </summary>
        private int _keyState;


        protected HDES_LP_BasicParameters _descBasicParameters;
        /// <summary>
        /// Null until the vehicle-ready callback runs, so fork height is skipped before then.
        /// </summary>
        private ILifter _fork;

        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            _descBasicParameters = GetComponent<HDES_LP_BasicParameters>();
            base.InitializeComponent(screen, descriptor);

            vehicleService.SubscribeVehicleReady(HandleOnVehicleReady);
        }

        /// <summary>
        /// Looks up the lifter among the main vehicle's interior components for the per-step height
        /// readout.
        /// </summary>
        private void HandleOnVehicleReady()
        {
            _fork = vehicleService.MainVehicle.Dynamics.GetInteriorComponent<ILifter>();
        }

        protected override void SubscribeToBus()
        {
            base.SubscribeToBus();
            databus.SubscribeOnChangeValue(DataBusKey.TimeTravelInSeconds, SetTimeTravel);
            databus.SubscribeOnChangeValue(DataBusKey.Velocity, SetVelocity);
            databus.SubscribeOnChangeValue(DataBusKey.EngineRunning, IsEngineRunning);
            databus.SubscribeOnChangeValue(DataBusKey.IgnitionKey, IndicatorsAnimation);
            databus.SubscribeOnChangeValue(DataBusKey.FillRate, DrawFuelBar);
            databus.SubscribeOnChangeValue(DataBusKey.EngineTemperature, DrawEngineTemperatureBar);
        }

        /// <summary>
        /// Not subscribed to the bus; only the two indicator methods feed it. The gate reduces to
        /// engine running, forced flag set or key state 0, since the trailing engine check cannot
        /// change the result. When closed, a zero-valued object with the same Id is drawn instead.
        /// </summary>
        private void DrawBatteryStatusBar(DataBusObject dataBusObject)
        {
            if (_isEngineRunning || _isIgnitionKey || _keyState == 0 && !_isEngineRunning)
                DrawBar(dataBusObject, _descBasicParameters.BatteryStatus);
            else
                DrawBar(new DataBusObject(dataBusObject.Id, 0f), _descBasicParameters.BatteryStatus);
        }

        /// <summary>
        /// Same gate as the battery bar; a closed gate draws zero in place of the bus temperature.
        /// </summary>
        private void DrawEngineTemperatureBar(DataBusObject dataBusObject)
        {
            if (_isEngineRunning || _isIgnitionKey || _keyState == 0 && !_isEngineRunning)
                DrawBar(dataBusObject, _descBasicParameters.WaterTemperature);
            else
                DrawBar(new DataBusObject(dataBusObject.Id, 0f), _descBasicParameters.WaterTemperature);
        }

        /// <summary>
        /// Same gate; a closed gate draws zero in place of the bus fill rate.
        /// </summary>
        private void DrawFuelBar(DataBusObject dataBusObject)
        {
            if (_isEngineRunning || _isIgnitionKey || _keyState == 0 && !_isEngineRunning)
                DrawBar(dataBusObject, _descBasicParameters.Fuel);
            else
                DrawBar(new DataBusObject(dataBusObject.Id, 0f), _descBasicParameters.Fuel);
        }


        protected override void UnsubscribeToBus()
        {
            base.UnsubscribeToBus();
            databus.UnsubscribeOnChangeValue(DataBusKey.TimeTravelInSeconds, SetTimeTravel);
            databus.UnsubscribeOnChangeValue(DataBusKey.Velocity, SetVelocity);
            databus.UnsubscribeOnChangeValue(DataBusKey.EngineRunning, IsEngineRunning);
            databus.UnsubscribeOnChangeValue(DataBusKey.IgnitionKey, IndicatorsAnimation);
            databus.UnsubscribeOnChangeValue(DataBusKey.FillRate, DrawFuelBar);
            databus.UnsubscribeOnChangeValue(DataBusKey.EngineTemperature, DrawEngineTemperatureBar);
        }


        /// <summary>
        /// With _keyState still 0 the engine call takes the DisplayIndicators branch;
        /// ForceDisplayIndicators(false) then zeroes the bars, and since key state 0 keeps the gate
        /// open, speed and timer digits still draw.
        /// </summary>
        protected override void SetInitialValues()
        {
            base.SetInitialValues();
            IsEngineRunning(new DataBusObject(DataBusKey.EngineRunning, false));
            ForceDisplayIndicators(false);
        }

        /// <summary>
        /// Key 0 with the engine off starts the all-full animation; -1 forces all readouts off; any
        /// other value only updates the cache.
        /// </summary>
        private void IndicatorsAnimation(DataBusObject dataBusObject)
        {
            _keyState = (int) dataBusObject.Value;
            if (_keyState == 0 && !_isEngineRunning)
                coroutineService.StartCoroutine(this, InitialAnimation(2f));
            else if (_keyState == -1)
                ForceDisplayIndicators(false);
        }

        /// <summary>
        /// Forces full readouts, waits the given seconds, then clears the forced flag and redraws
        /// from the bus.
        /// </summary>
        private IEnumerator<float> InitialAnimation(float seconds)
        {
            ForceDisplayIndicators(true);
            yield return CoroutineUtils.WaitForSeconds(seconds);
            DisplayIndicators(false);
        }

        /// <summary>
        /// The indicators are forced dark only when both the key is -1 and the engine is off; in
        /// every other case they are redrawn from current bus values.
        /// </summary>
        private void IsEngineRunning(DataBusObject dataBusObject)
        {
            _isEngineRunning = (bool) dataBusObject.Value;

            if (_keyState == -1 && !_isEngineRunning)
            {
                ForceDisplayIndicators(false);
            }
            else
            {
                DisplayIndicators(false);
            }
        }


        /// <summary>
        /// Clears the forced flag first so the gate reflects only engine and key state. The state
        /// parameter is not read.
        /// </summary>
        private void DisplayIndicators(bool state)
        {
            _isIgnitionKey = false;
            _velocity = 0f;
            // The object carries the AverageVelocity Id, so SetVelocity keeps the 0 just stored in
            // _velocity and the speed digits redraw as 0.
            SetVelocity(new DataBusObject(DataBusKey.AverageVelocity, GetValue(DataBusKey.AverageVelocity, _velocity)));

            // Fuel and temperature go straight to DrawBar, bypassing the gated bar handlers, so
            // they show the bus value whatever the gate says.
            DrawBar(new DataBusObject(DataBusKey.FillRate, GetValue(DataBusKey.FillRate, 0f)), _descBasicParameters.Fuel);
            DrawBar(new DataBusObject(DataBusKey.EngineTemperature, GetValue(DataBusKey.EngineTemperature, 0f)),
                _descBasicParameters.WaterTemperature);
            _timeTravel = 0f;
            SetTimeTravel(new DataBusObject(DataBusKey.TimeTravelInSeconds, GetValue(DataBusKey.TimeTravelInSeconds, _timeTravel)));
            // The battery bar gets a fixed 0.75 rather than a bus value, and still passes through
            // its gate.
            DrawBatteryStatusBar(new DataBusObject(DataBusKey.BatteryLevel, 0.75f));
        }

        private void ForceDisplayIndicators(bool state)
        {
            // Must be set before the calls below, because the velocity, timer and battery methods
            // read this flag to decide whether to draw.
            _isIgnitionKey = state;
            // Velocity
            _velocity = 0f;
            // As in DisplayIndicators, the AverageVelocity Id leaves _velocity at 0, so the speed
            // digits read 0.
            SetVelocity(new DataBusObject(DataBusKey.AverageVelocity, GetValue(DataBusKey.AverageVelocity, _velocity)));

            // Fuel
            DrawBar(new DataBusObject(DataBusKey.FillRate, state ? 1f : 0f), _descBasicParameters.Fuel);

            // Temperature
            DrawBar(new DataBusObject(DataBusKey.EngineTemperature, state ? 1f : 0f), _descBasicParameters.WaterTemperature);

            // Time Travel
            _timeTravel = 0f;
            // The TimeTravelInSeconds Id makes SetTimeTravel adopt the bus value, which defaults
            // to the 0 just stored.
            SetTimeTravel(new DataBusObject(DataBusKey.TimeTravelInSeconds, GetValue(DataBusKey.TimeTravelInSeconds, _timeTravel)));

            // Battery Level
            DrawBatteryStatusBar(new DataBusObject(DataBusKey.BatteryLevel, state ? 1f : 0f));
        }

        /// <summary>
        /// Only an object whose Id is Velocity replaces the cached speed; any other Id just redraws
        /// the cached value.
        /// </summary>
        private void SetVelocity(DataBusObject data)
        {
            _velocity = data.Id.Equals(DataBusKey.Velocity) ? (float) data.Value : _velocity;
            SetKilometer(_descBasicParameters.Speed, _velocity);
        }

        /// <summary>
        /// LiftValue is scaled by 100 before display; e.g. 0.45 becomes 45, shown as hundreds 0,
        /// tens 4, units 5.
        /// </summary>
        private void SetForkHeigh()
        {
            if (_fork != null)
                SetKilometer(_descBasicParameters.Height, _fork.LiftValue * 100);
        }

        /// <summary>
        /// Splits the truncated absolute value into three digits and lights, in each digit array,
        /// only the element whose index equals that digit; e.g. 237.8 gives 2, 3, 7. Values of 1000
        /// or more keep only the last three digits (1234 shows 234), and an array shorter than 10
        /// leaves larger digits unlit.
        /// </summary>
        private void SetKilometer(AbstractHComponentDescriptor.LedKilometer ledKilometer, float kilometer)
        {
            if (_isEngineRunning || _isIgnitionKey || _keyState == 0 && !_isEngineRunning)
            {
                int units = Mathf.Abs((int) kilometer) % 10;
                int tens = Mathf.Abs((int) kilometer) / 10 % 10;
                int hundreds = Mathf.Abs(Mathf.Abs((int) kilometer) / 10 / 10) % 10;

                if (ledKilometer.KilometerUnit != null)
                {
                    // The unit label is lit only for strictly positive values, so 0 and negative
                    // values hide it even though the digits are shown.
                    SetActive(ledKilometer.KilometerUnit, kilometer > 0);
                }

                for (int i = 0; i < ledKilometer.NumbersHundred.Length; i++)
                {
                    SetActive(ledKilometer.NumbersHundred[i], i == hundreds);
                }

                for (int i = 0; i < ledKilometer.NumbersTen.Length; i++)
                {
                    SetActive(ledKilometer.NumbersTen[i], i == tens);
                }

                for (int i = 0; i < ledKilometer.NumbersUnit.Length; i++)
                {
                    SetActive(ledKilometer.NumbersUnit[i], i == units);
                }
            }
            else
            {
                ShutOffKilometer(ledKilometer);
            }
        }

        private void ShutOffKilometer(AbstractHComponentDescriptor.LedKilometer ledKilometer)
        {
            if (ledKilometer.KilometerUnit != null)
            {
                SetActive(ledKilometer.KilometerUnit, false);
            }

            foreach (var item in ledKilometer.NumbersHundred)
            {
                SetActive(item, false);
            }

            foreach (var item in ledKilometer.NumbersTen)
            {
                SetActive(item, false);
            }

            foreach (var item in ledKilometer.NumbersUnit)
            {
                SetActive(item, false);
            }
        }

        /// <summary>
        /// Only a TimeTravelInSeconds object replaces the cached time; any other Id redraws the
        /// cached value.
        /// </summary>
        private void SetTimeTravel(DataBusObject data)
        {
            _timeTravel = data.Id.Equals(DataBusKey.TimeTravelInSeconds) ? (float) data.Value : _timeTravel;
            SetTimeTravel(_timeTravel);
        }

        /// <summary>
        /// Each digit array lights the element whose index, as decimal text, equals the matching
        /// string from TimeUtils.GetSpritesNameForTime. Null arrays and null elements are skipped
        /// in both branches, so the descriptor may leave any of them unset.
        /// </summary>
        private void SetTimeTravel(float timeInSeconds)
        {
            string tenMinuteNumber;
            string unitMinuteNumber;
            string tenSecondNumber;
            string unitSecondNumber = "";

            if (_isEngineRunning || _isIgnitionKey || _keyState == 0 && !_isEngineRunning)
            {
                TimeUtils.GetSpritesNameForTime(timeInSeconds, out tenMinuteNumber, out unitMinuteNumber, out tenSecondNumber,
                    out unitSecondNumber);

                if (ObjectUtil.IsNotNull(_descBasicParameters.TimeTravel.MinuteSecondPoints))
                    SetActive(_descBasicParameters.TimeTravel.MinuteSecondPoints, true);

                if (ObjectUtil.IsNotNull(_descBasicParameters.TimeTravel.NumbersUnitMinute))
                    for (int i = 0; i < _descBasicParameters.TimeTravel.NumbersUnitMinute.Length; i++)
                    {
                        if (ObjectUtil.IsNotNull(_descBasicParameters.TimeTravel.NumbersUnitMinute[i]))
                            SetActive(_descBasicParameters.TimeTravel.NumbersUnitMinute[i], i.ToString() == unitMinuteNumber);
                    }

                if (ObjectUtil.IsNotNull(_descBasicParameters.TimeTravel.NumbersTenMinute))
                    for (int i = 0; i < _descBasicParameters.TimeTravel.NumbersTenMinute.Length; i++)
                    {
                        if (ObjectUtil.IsNotNull(_descBasicParameters.TimeTravel.NumbersTenMinute[i]))
                            SetActive(_descBasicParameters.TimeTravel.NumbersTenMinute[i], i.ToString() == tenMinuteNumber);
                    }

                if (ObjectUtil.IsNotNull(_descBasicParameters.TimeTravel.NumbersUnitSecond))
                    for (int i = 0; i < _descBasicParameters.TimeTravel.NumbersUnitSecond.Length; i++)
                    {
                        if (ObjectUtil.IsNotNull(_descBasicParameters.TimeTravel.NumbersUnitSecond[i]))
                            SetActive(_descBasicParameters.TimeTravel.NumbersUnitSecond[i], i.ToString() == unitSecondNumber);
                    }

                if (ObjectUtil.IsNotNull(_descBasicParameters.TimeTravel.NumbersTenSecond))
                    for (int i = 0; i < _descBasicParameters.TimeTravel.NumbersTenSecond.Length; i++)
                    {
                        if (ObjectUtil.IsNotNull(_descBasicParameters.TimeTravel.NumbersTenSecond[i]))
                            SetActive(_descBasicParameters.TimeTravel.NumbersTenSecond[i], i.ToString() == tenSecondNumber);
                    }
            }
            else
            {
                if (ObjectUtil.IsNotNull(_descBasicParameters.TimeTravel.MinuteSecondPoints))
                    SetActive(_descBasicParameters.TimeTravel.MinuteSecondPoints, false);

                if (ObjectUtil.IsNotNull(_descBasicParameters.TimeTravel.NumbersUnitMinute))
                    foreach (var item in _descBasicParameters.TimeTravel.NumbersUnitMinute)
                    {
                        if (ObjectUtil.IsNotNull(item))
                            SetActive(item, false);
                    }

                if (ObjectUtil.IsNotNull(_descBasicParameters.TimeTravel.NumbersTenMinute))
                    foreach (var item in _descBasicParameters.TimeTravel.NumbersTenMinute)
                    {
                        if (ObjectUtil.IsNotNull(item))
                            SetActive(item, false);
                    }

                if (ObjectUtil.IsNotNull(_descBasicParameters.TimeTravel.NumbersUnitSecond))
                    foreach (var item in _descBasicParameters.TimeTravel.NumbersUnitSecond)
                    {
                        if (ObjectUtil.IsNotNull(item))
                            SetActive(item, false);
                    }

                if (ObjectUtil.IsNotNull(_descBasicParameters.TimeTravel.NumbersTenSecond))
                    foreach (var item in _descBasicParameters.TimeTravel.NumbersTenSecond)
                    {
                        if (ObjectUtil.IsNotNull(item))
                            SetActive(item, false);
                    }
            }
        }

        /// <summary>
        /// Fork height has no bus subscription here, so it is read from the lifter on every Unity
        /// physics step.
        /// </summary>
        private void FixedUpdate()
        {
            SetForkHeigh();
        }
    }
}
