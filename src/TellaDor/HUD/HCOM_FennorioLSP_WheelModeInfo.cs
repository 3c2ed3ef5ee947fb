/*
 * Drives a forklift wheel-mode HUD panel from data-bus values: wheel angle, wheel mode, automatic
 * gear, engine running and ignition key. Together these decide which icon shows (180° forward,
 * 180° reverse or 360°) and whether the rotation dial shows and which way it turns. Engine start
 * runs a three-second phase with every indicator lit, after which the icons follow the current
 * gear and mode. The last gear seen is kept so the dial can be flipped 180° when the direction
 * changes. Ignition state is cached apart from the engine flag; it gates the forced display and
 * the generic panel sprites.
 */
using System.Collections;
using System.Collections.Generic;
using Services;
using TellaDor.Services;
using UnityEngine;
using VehicleDynamics;

namespace TellaDor.HUD
{
    public class HCOM_FennorioLSP_WheelModeInfo : GenericPanelHandler
    {
        /// <summary>
        /// Last EngineRunning value; the gear and mode handlers use it to decide whether an icon
        /// they select is actually shown.
        /// </summary>
        private bool _isEngineRunning;
        /// <summary>
        /// Cached ignition state, starting at Off, so forced indicators and panel sprites stay dark
        /// until a non-Off IgnitionKey value arrives.
        /// </summary>
        private IgnitionState _keyState;
        private HDES_FennorioLSP_WheelModeInfo _descWheelInfo;
        /// <summary>
        /// Last D or R gear applied by HandleAutomaticGear, used to decide whether the dial needs a
        /// 180° flip.
        /// </summary>
        private GearboxAutomaticGear _previousGear;
        /// <summary>
        /// Handle of the running InitialCheck coroutine, kept so an engine stop can cancel it.
        /// </summary>
        private IEnumerator<float> _coroutine;
        /// <summary>
        /// Only z is used: it holds the wheel angle already applied to the dial, because the dial
        /// is turned by relative steps.
        /// </summary>
        private Vector3 _wheelIconRotation;

        public HCOM_FennorioLSP_WheelModeInfo()
        {
            _keyState = IgnitionState.Off;
            _wheelIconRotation = Vector3.zero;
            _previousGear = GearboxAutomaticGear.N;
        }

        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            _descWheelInfo = GetComponent<HDES_FennorioLSP_WheelModeInfo>();
            base.InitializeComponent(screen, descriptor);
        }

        protected override void SubscribeToBus()
        {
            databus.SubscribeOnChangeValue(DataBusKey.MotionWheelCurrentAngle, HandleRotation);
            databus.SubscribeOnChangeValue(DataBusKey.FLWheelMode, HandleWheelModeChanged);
            databus.SubscribeOnChangeValue(DataBusKey.AutomaticGear, HandleAutomaticGear);
            databus.SubscribeOnChangeValue(DataBusKey.EngineRunning, IsEngineRunning);
            databus.SubscribeOnChangeValue(DataBusKey.IgnitionKey, HandleIgnition);
        }

        protected override void UnsubscribeToBus()
        {
            base.UnsubscribeToBus();
            databus.UnsubscribeOnChangeValue(DataBusKey.MotionWheelCurrentAngle, HandleRotation);
            databus.UnsubscribeOnChangeValue(DataBusKey.FLWheelMode, HandleWheelModeChanged);
            databus.UnsubscribeOnChangeValue(DataBusKey.AutomaticGear, HandleAutomaticGear);
            databus.UnsubscribeOnChangeValue(DataBusKey.EngineRunning, IsEngineRunning);
            databus.UnsubscribeOnChangeValue(DataBusKey.IgnitionKey, HandleIgnition);
        }

        /// <summary>
        /// Turns the dial by the change in angle, not to the absolute angle, because
        /// RectTransform.Rotate is relative; e.g. stored 10 and new 25 give delta 15 and a turn of
        /// -15 about the forward axis.
        /// </summary>
        private void HandleRotation(DataBusObject obj)
        {
            var prev = _wheelIconRotation.z;
            var delta = (float) obj.Value - prev;

            _wheelIconRotation.z = (float) obj.Value;
            _descWheelInfo.RotationDial.rectTransform.Rotate(Vector3.forward, delta * -1f);
        }

        private void HandleAutomaticGear(DataBusObject obj)
        {
            // The bus value is unboxed to int first, so it must be a boxed int for the cast to
            // succeed.
            GearboxAutomaticGear gear = (GearboxAutomaticGear) (int) obj.Value;
            switch (gear)
            {
                case GearboxAutomaticGear.D:
                    SetActive(_descWheelInfo.Wheel180Forward, _isEngineRunning);
                    SetActive(_descWheelInfo.Wheel180Reverse, false);
                    SetActive(_descWheelInfo.RotationDial, _isEngineRunning);
                    // Flipping only when leaving R keeps the dial's orientation matched to travel
                    // direction; D after D or after N (with D before it) causes no flip.
                    if (_previousGear == GearboxAutomaticGear.R)
                    {
                        _descWheelInfo.RotationDial.rectTransform.Rotate(Vector3.forward, 180f);
                    }

                    _previousGear = gear;
                    break;
                case GearboxAutomaticGear.R:
                    SetActive(_descWheelInfo.Wheel180Forward, false);
                    SetActive(_descWheelInfo.Wheel180Reverse, _isEngineRunning);
                    SetActive(_descWheelInfo.RotationDial, _isEngineRunning);
                    // N is never stored into _previousGear by this method, so after D→N→R the
                    // check still sees D and flips once; N matches only the initial value.
                    if (_previousGear == GearboxAutomaticGear.D || _previousGear == GearboxAutomaticGear.N)
                    {
                        _descWheelInfo.RotationDial.rectTransform.Rotate(Vector3.forward, 180f);
                    }

                    _previousGear = gear;
                    break;
                // N hides every icon and the dial but leaves _previousGear unchanged, so the next
                // D or R still compares against the gear before neutral.
                case GearboxAutomaticGear.N:
                    SetActive(_descWheelInfo.RotationDial, false);
                    SetActive(_descWheelInfo.Wheel180Forward, false);
                    SetActive(_descWheelInfo.Wheel180Reverse, false);
                    break;
            }
        }

        /// <summary>
        /// Any value outside the three listed modes falls through the switch and changes nothing.
        /// </summary>
        private void HandleWheelModeChanged(DataBusObject obj)
        {
            LateralForkliftWheelMode mode180 = (LateralForkliftWheelMode) (int) obj.Value;
            switch (mode180)
            {
                case LateralForkliftWheelMode.Mode_180:
                    SetActive(_descWheelInfo.Wheel360, false);
                    // The current gear is read from the bus with N as default; in N neither 180°
                    // branch runs, so both 180° icons keep whatever state they had.
                    if (GetValue(DataBusKey.AutomaticGear, GearboxAutomaticGear.N) == GearboxAutomaticGear.D)
                    {
                        SetActive(_descWheelInfo.Wheel180Forward, _isEngineRunning);
                        SetActive(_descWheelInfo.Wheel180Reverse, false);
                    }
                    else if (GetValue(DataBusKey.AutomaticGear, GearboxAutomaticGear.N) == GearboxAutomaticGear.R)
                    {
                        SetActive(_descWheelInfo.Wheel180Forward, false);
                        SetActive(_descWheelInfo.Wheel180Reverse, _isEngineRunning);
                    }

                    break;
                case LateralForkliftWheelMode.Mode_360:
                    SetActive(_descWheelInfo.Wheel180Forward, false);
                    SetActive(_descWheelInfo.Wheel180Reverse, false);
                    SetActive(_descWheelInfo.Wheel360, _isEngineRunning);
                    break;
                case LateralForkliftWheelMode.Mode_Standard:
                    SetActive(_descWheelInfo.Wheel180Forward, false);
                    SetActive(_descWheelInfo.Wheel180Reverse, false);
                    SetActive(_descWheelInfo.Wheel360, false);
                    break;
            }
        }

        protected override void SetInitialValues()
        {
            base.SetInitialValues();
            ForceDisplayIndicators(false);
        }

        /// <summary>
        /// Lights everything (if the key is not Off), waits the given seconds, then drops to the
        /// gear and mode driven view.
        /// </summary>
        private IEnumerator<float> InitialCheck(float seconds)
        {
            ForceDisplayIndicators(true);
            yield return CoroutineUtils.WaitForSeconds(seconds);
            DisplayIndicators(false);
        }

        /// <summary>
        /// With show false the icons follow current gear and mode; e.g. gear R in Standard mode
        /// lights the dial and the reverse icon only. Engine and ignition state are not checked
        /// here.
        /// </summary>
        private void DisplayIndicators(bool show)
        {
            GearboxAutomaticGear gear = GetValue(DataBusKey.AutomaticGear, GearboxAutomaticGear.N);
            LateralForkliftWheelMode mode = GetValue(DataBusKey.FLWheelMode, LateralForkliftWheelMode.Mode_Standard);

            SetActive(_descWheelInfo.RotationDial,
                show || gear != GearboxAutomaticGear.N);

            SetActive(_descWheelInfo.Wheel180Forward,
                show || (mode != LateralForkliftWheelMode.Mode_360 && gear == GearboxAutomaticGear.D));

            SetActive(_descWheelInfo.Wheel180Reverse,
                show || (mode != LateralForkliftWheelMode.Mode_360 && gear == GearboxAutomaticGear.R));

            SetActive(_descWheelInfo.Wheel360, show || mode == LateralForkliftWheelMode.Mode_360);
        }

        private void HandleIgnition(DataBusObject dataBusObject)
        {
            int v = (int) dataBusObject.Value;
            _keyState = (IgnitionState) v;
        }

        /// <summary>
        /// A true value starts a three-second InitialCheck; a false value hides everything and
        /// stops that coroutine so its delayed DisplayIndicators cannot relight icons afterwards.
        /// </summary>
        private void IsEngineRunning(DataBusObject dataBusObject)
        {
            _isEngineRunning = (bool) dataBusObject.Value;

            if (_isEngineRunning)
            {
                _coroutine = coroutineService.StartCoroutine(this, InitialCheck(3f));
            }
            else
            {
                ForceDisplayIndicators(false);
                coroutineService.StopCoroutine(this, _coroutine);
            }
        }

        /// <summary>
        /// Nothing lights while the ignition is Off, even when state is true.
        /// </summary>
        private void ForceDisplayIndicators(bool state)
        {
            bool activeLights = state && _keyState != IgnitionState.Off;
            SetActive(_descWheelInfo.Wheel360, activeLights);
            SetActive(_descWheelInfo.Wheel180Forward, activeLights);
            SetActive(_descWheelInfo.Wheel180Reverse, activeLights);
            SetActive(_descWheelInfo.RotationDial, activeLights);
        }

        /// <summary>
        /// Each sprite registered under the object's Id is shown only when the boolean value is
        /// true and the key is not Off.
        /// </summary>
        protected override void ApplyOnPanel(DataBusObject dataBusObject)
        {
            foreach (var im in sprites[dataBusObject.Id])
            {
                SetActive(im, (bool) dataBusObject.Value && _keyState != IgnitionState.Off);
            }
        }
    }
}
