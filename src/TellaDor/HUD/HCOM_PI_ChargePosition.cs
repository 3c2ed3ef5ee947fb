/*
 * Shows the instructor's load-position choices on three axes (longitudinal, lateral and vertical)
 * and keeps only the axes that the remote vehicle reports as supported. CheckCategoryAvailability
 * fills the three axis flags and Available from the vehicle's static info. InitializeComponent
 * uses those flags to preselect the toggle named in the exercise's original parameters.
 * ShowComponent wires each supported axis's buttons to OnClickPIButton and hides the groups of
 * unsupported axes, and OnDisable removes the same handlers under the same flags.
 */
using JetBrains.Annotations;
using TellaDor.Events;
using TellaDor.Services;
using TellaDor.Services.Network.Messages;
using TellaDor.Services.Telemetry;
using TellaDor.Services.Training;
using UnityEngine;
using UnityEngine.UI;
using VehicleDynamics;
using Zenject;

namespace TellaDor.HUD
{
    public class HCOM_PI_ChargePosition : InstructorHComponent
    {
        /// <summary>
        /// Cast from the descriptor passed to InitializeComponent; every other method dereferences
        /// it, so they rely on initialization having run first.
        /// </summary>
        private HDES_PI_ChargePosition chargePositionDescriptor;
        [Inject] private IContextService _contextService;
        [Inject] private IVehicleService _vehicleService;

        /// <summary>
        /// Per-axis support flags, written only by CheckCategoryAvailability; they gate
        /// preselection, subscription, hiding and unsubscription alike.
        /// </summary>
        private bool _availableLongitudinalPosition;
        private bool _availableVerticalPosition;
        private bool _availableLateralPosition;

        #region HComponent
        #region Implementations
        /// <summary>
        /// For each supported axis, only a matching string switches a toggle on; an unknown value
        /// or a missing key leaves that axis's toggles as they are. For example, POSITION_CHARGE
        /// set to MIDDLE turns on the longitudinal center toggle, and the lateral and vertical keys
        /// follow the same pattern with their own values.
        /// </summary>
        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            base.InitializeComponent(screen, descriptor);
            chargePositionDescriptor = (HDES_PI_ChargePosition)descriptor;

            string value = string.Empty;
            
            if (_availableLongitudinalPosition && _contextService.OriginalExerciseParameteres.TryGetValue("POSITION_CHARGE", out value))
            {
                switch (value)
                {
                    case "FRONT":
                        ((Toggle)chargePositionDescriptor.LongitudinalChargeFrontalButton).isOn = true;
                        break;
                    case "MIDDLE":
                        ((Toggle)chargePositionDescriptor.LongitudinalChargeCenterButton).isOn = true;
                        break;
                    case "BACK":
                        ((Toggle)chargePositionDescriptor.LongitudinalChargeBackButton).isOn = true;
                        break;
                }
            }

            if (_availableLateralPosition && _contextService.OriginalExerciseParameteres.TryGetValue("LAT_POSITION_CHARGE", out value))
            {
                switch (value)
                {
                    case "LEFT":
                        ((Toggle)chargePositionDescriptor.LateralChargeLeftButton).isOn = true;
                        break;
                    case "MIDDLE":
                        ((Toggle)chargePositionDescriptor.LateralChargeCenterButton).isOn = true;
                        break;
                    case "RIGHT":
                        ((Toggle)chargePositionDescriptor.LateralChargeRightButton).isOn = true;
                        break;
                }
            }

            if (_availableVerticalPosition && _contextService.OriginalExerciseParameteres.TryGetValue("VERT_POSITION_CHARGE", out value))
            {
                switch (value)
                {
                    case "TOP":
                        ((Toggle)chargePositionDescriptor.VerticalChargeTopButton).isOn = true;
                        break;
                    case "UNIFORM":
                        ((Toggle)chargePositionDescriptor.VerticalChargeUniformButton).isOn = true;
                        break;
                    case "BOTTOM":
                        ((Toggle)chargePositionDescriptor.VerticalChargeBottomButton).isOn = true;
                        break;
                }
            }
        }

        public override void ShowComponent(object screenData)
        {
            base.ShowComponent(screenData);

            if (Available)
            {
                if (_availableLongitudinalPosition)
                {
                    chargePositionDescriptor.LongitudinalChargeFrontalButton.GetComponent<HCOM_PI_Value>().OnClickPIButton += OnClickPIButton;
                    chargePositionDescriptor.LongitudinalChargeCenterButton.GetComponent<HCOM_PI_Value>().OnClickPIButton += OnClickPIButton;
                    chargePositionDescriptor.LongitudinalChargeBackButton.GetComponent<HCOM_PI_Value>().OnClickPIButton += OnClickPIButton;
                }
                else
                {
                    // An unsupported axis gets no handlers; its whole category object is
                    // deactivated instead.
                    chargePositionDescriptor.LongitudinalChargeCategory.SetActive(false);
                }

                if (_availableLateralPosition) 
                {
                    chargePositionDescriptor.LateralChargeRightButton.GetComponent<HCOM_PI_Value>().OnClickPIButton += OnClickPIButton;
                    chargePositionDescriptor.LateralChargeCenterButton.GetComponent<HCOM_PI_Value>().OnClickPIButton += OnClickPIButton;
                    chargePositionDescriptor.LateralChargeLeftButton.GetComponent<HCOM_PI_Value>().OnClickPIButton += OnClickPIButton;
                }
                else
                {
                    chargePositionDescriptor.LateralChargeCategory.SetActive(false);
                }
            
                if (_availableVerticalPosition)
                {
                    chargePositionDescriptor.VerticalChargeTopButton.GetComponent<HCOM_PI_Value>().OnClickPIButton += OnClickPIButton;
                    chargePositionDescriptor.VerticalChargeUniformButton.GetComponent<HCOM_PI_Value>().OnClickPIButton += OnClickPIButton;
                    chargePositionDescriptor.VerticalChargeBottomButton.GetComponent<HCOM_PI_Value>().OnClickPIButton += OnClickPIButton;
                }
                else
                {
                    chargePositionDescriptor.VerticalChargeCategory.SetActive(false);
                }
            }
        }
        
        protected override void CheckCategoryAvailability()
        {
            _availableLongitudinalPosition = _vehicleService.RemoteStaticInfo.LongitudinalLoadPosition();
            _availableLateralPosition = _vehicleService.RemoteStaticInfo.LateralLoadPosition();
            _availableVerticalPosition = _vehicleService.RemoteStaticInfo.VerticalLoadPosition();
            // The component counts as available if at least one axis is supported; with all three
            // false, ShowComponent and OnDisable skip every axis.
            Available = _availableVerticalPosition || _availableLateralPosition || _availableLongitudinalPosition;
        }
        #endregion
        #endregion

        /// <summary>
        /// Receives the clicked selectable from HCOM_PI_Value and forces it on as a Toggle; a null
        /// sender is ignored.
        /// </summary>
        private void OnClickPIButton(Selectable obj)
        {
            if (obj!= null)
            {
                ((Toggle)obj).isOn = true;
            }
        }
        
        void OnDisable()
        {
            // Mirrors the subscriptions made in ShowComponent using the same flags, so each
            // removal matches an addition.
            if (Available)
            {
                if (_availableLongitudinalPosition)
                {
                    chargePositionDescriptor.LongitudinalChargeFrontalButton.GetComponent<HCOM_PI_Value>().OnClickPIButton -= OnClickPIButton;
                    chargePositionDescriptor.LongitudinalChargeCenterButton.GetComponent<HCOM_PI_Value>().OnClickPIButton -= OnClickPIButton;
                    chargePositionDescriptor.LongitudinalChargeBackButton.GetComponent<HCOM_PI_Value>().OnClickPIButton -= OnClickPIButton;
                }

                if (_availableLateralPosition)
                {
                    chargePositionDescriptor.LateralChargeRightButton.GetComponent<HCOM_PI_Value>().OnClickPIButton -= OnClickPIButton;
                    chargePositionDescriptor.LateralChargeCenterButton.GetComponent<HCOM_PI_Value>().OnClickPIButton -= OnClickPIButton;
                    chargePositionDescriptor.LateralChargeLeftButton.GetComponent<HCOM_PI_Value>().OnClickPIButton -= OnClickPIButton;
                }

                if (_availableVerticalPosition)
                {
                    chargePositionDescriptor.VerticalChargeTopButton.GetComponent<HCOM_PI_Value>().OnClickPIButton -= OnClickPIButton;
                    chargePositionDescriptor.VerticalChargeUniformButton.GetComponent<HCOM_PI_Value>().OnClickPIButton -= OnClickPIButton;
                    chargePositionDescriptor.VerticalChargeBottomButton.GetComponent<HCOM_PI_Value>().OnClickPIButton -= OnClickPIButton;
                }
            }
        }
    }
}
