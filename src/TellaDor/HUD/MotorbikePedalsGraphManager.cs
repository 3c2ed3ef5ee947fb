/*
 * Plots motorbike front brake, rear brake, accelerator and clutch telemetry as graph channels 0 to
 * 3, in the order they are added. Start wires four toggles, and each handler passes its fixed
 * index and the toggle's isOn state to ShowChannel.
 */
using TellaDor.Services.Telemetry;
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    class MotorbikePedalsGraphManager : TelemetryGraphManager
    {
        public Selectable FrontBrakeToggle;
        public Selectable BackBrakeToggle;
        public Selectable AcceleratorToggle;
        public Selectable ClutchToggle;

        void Start()
        {
            (FrontBrakeToggle as Toggle).onValueChanged.AddListener(OnFrontBrakeValueChanged);
            (BackBrakeToggle as Toggle).onValueChanged.AddListener(OnBackBrakeValueChanged);
            (AcceleratorToggle as Toggle).onValueChanged.AddListener(OnAcceleratorValueChanged);
            (ClutchToggle as Toggle).onValueChanged.AddListener(OnClutchValueChanged);
        }

        /// <summary>
        /// Each handler's index must match the position of its channel in CreateChannels;
        /// reordering the AddChannel calls changes which channel a toggle hides.
        /// </summary>
        void OnFrontBrakeValueChanged(bool status)
        {
            ShowChannel(0, (FrontBrakeToggle as Toggle).isOn);
        }
        void OnBackBrakeValueChanged(bool status)
        {
            ShowChannel(1, (BackBrakeToggle as Toggle).isOn);
        }

        void OnAcceleratorValueChanged(bool status)
        {
            ShowChannel(2, (AcceleratorToggle as Toggle).isOn);
        }

        void OnClutchValueChanged(bool status)
        {
            ShowChannel(3, (ClutchToggle as Toggle).isOn);
        }

        protected override void CreateChannels()
        {
            // The front brake comes first here, so the brake pedal is index 0 rather than the
            // usual red slot.
            AddChannel(Color.blue, TelemetryId.FrontBrake, false);
            AddChannel(Color.red, TelemetryId.RearBrake, false);
            AddChannel(Color.green, TelemetryId.GasPedal, false);
            AddChannel(Color.yellow, TelemetryId.ClutchPedal, false);
        }
    }
}
