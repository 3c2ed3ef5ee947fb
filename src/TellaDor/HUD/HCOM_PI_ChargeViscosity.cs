/*
 * Shows the instructor's three load-viscosity options when the remote vehicle allows load
 * viscosity, and keeps one of them visually highlighted. InitializeComponent highlights the option
 * named by the exercise's CHARGE_VISCOSITY parameter. ShowComponent subscribes to the three
 * options' click events, OnClickPIButton moves the highlight to the clicked option, and OnDisable
 * removes those subscriptions.
 */
using System;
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
    public class HCOM_PI_ChargeViscosity : InstructorHComponent
    {
        private HDES_PI_ChargeViscosity _chargeViscosityDescriptor;
        [Inject] private IContextService _contextService;
        [Inject] private IVehicleService vehicleService;

        public override void ShowComponent(object screenData)
        {
            base.ShowComponent(screenData);
            
            if (Available)
            {
                _chargeViscosityDescriptor.LowViscositySelectable.GetComponent<HCOM_PI_Value>().OnClickPIButton += OnClickPIButton;
                _chargeViscosityDescriptor.MidViscositySelectable.GetComponent<HCOM_PI_Value>().OnClickPIButton += OnClickPIButton;
                _chargeViscosityDescriptor.HighViscositySelectable.GetComponent<HCOM_PI_Value>().OnClickPIButton += OnClickPIButton;
            }
        }

        /// <summary>
        /// HIGH, MEDIUM and LOW each highlight one option and clear the other two; any other value,
        /// or a missing key, leaves the highlight unchanged. This preselection does not check
        /// Available.
        /// </summary>
        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            base.InitializeComponent(screen, descriptor);
            
            _chargeViscosityDescriptor = (HDES_PI_ChargeViscosity)descriptor;
            
            string value = string.Empty;
            
            if (_contextService.OriginalExerciseParameteres.TryGetValue("CHARGE_VISCOSITY", out value))
            {
                if (value.Equals("HIGH"))
                {
                    ToggleVisualActivation(_chargeViscosityDescriptor.HighViscositySelectable, true);
                    ToggleVisualActivation(_chargeViscosityDescriptor.MidViscositySelectable, false);
                    ToggleVisualActivation(_chargeViscosityDescriptor.LowViscositySelectable, false);
                }
                
                if (value.Equals("MEDIUM"))
                {
                    ToggleVisualActivation(_chargeViscosityDescriptor.HighViscositySelectable, false);
                    ToggleVisualActivation(_chargeViscosityDescriptor.MidViscositySelectable, true);
                    ToggleVisualActivation(_chargeViscosityDescriptor.LowViscositySelectable, false);
                }
                
                if (value.Equals("LOW"))
                {
                    ToggleVisualActivation(_chargeViscosityDescriptor.HighViscositySelectable, false);
                    ToggleVisualActivation(_chargeViscosityDescriptor.MidViscositySelectable, false);
                    ToggleVisualActivation(_chargeViscosityDescriptor.LowViscositySelectable, true);
                }
            }
        }

        protected override void CheckCategoryAvailability()
        {
            // Availability comes solely from the vehicle's static info, and it gates both
            // subscribing and unsubscribing.
            Available = vehicleService.RemoteStaticInfo.AllowableLoadViscosity();
        }

        private void OnDisable()
        {
            // Uses the same Available flag as ShowComponent, so removal mirrors subscription.
            if (Available)
            {
                _chargeViscosityDescriptor.LowViscositySelectable.GetComponent<HCOM_PI_Value>().OnClickPIButton -= OnClickPIButton;
                _chargeViscosityDescriptor.MidViscositySelectable.GetComponent<HCOM_PI_Value>().OnClickPIButton -= OnClickPIButton;
                _chargeViscosityDescriptor.HighViscositySelectable.GetComponent<HCOM_PI_Value>().OnClickPIButton -= OnClickPIButton;
            }
        }

        private void OnClickPIButton(Selectable obj)
        {
            if (obj!= null)
            {
                // The sender is compared by reference against the three descriptor entries, so a
                // selectable that is none of them changes nothing.
                if (obj == _chargeViscosityDescriptor.HighViscositySelectable)
                {
                    ToggleVisualActivation(_chargeViscosityDescriptor.HighViscositySelectable, true);
                    ToggleVisualActivation(_chargeViscosityDescriptor.MidViscositySelectable, false);
                    ToggleVisualActivation(_chargeViscosityDescriptor.LowViscositySelectable, false);
                }
                
                if (obj == _chargeViscosityDescriptor.MidViscositySelectable)
                {
                    ToggleVisualActivation(_chargeViscosityDescriptor.HighViscositySelectable, false);
                    ToggleVisualActivation(_chargeViscosityDescriptor.MidViscositySelectable, true);
                    ToggleVisualActivation(_chargeViscosityDescriptor.LowViscositySelectable, false);
                }
                
                if (obj == _chargeViscosityDescriptor.LowViscositySelectable)
                {
                    ToggleVisualActivation(_chargeViscosityDescriptor.HighViscositySelectable, false);
                    ToggleVisualActivation(_chargeViscosityDescriptor.MidViscositySelectable, false);
                    ToggleVisualActivation(_chargeViscosityDescriptor.LowViscositySelectable, true);
                }
            }
        }
    }
}
