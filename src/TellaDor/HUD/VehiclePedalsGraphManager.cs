/*
 * Plots four vehicle telemetry channels, indices 0 to 3 in order of addition, and Start wires one
 * toggle to each. Every handler passes its fixed index and the toggle's isOn state to ShowChannel.
 */
using TellaDor.Services.Telemetry;
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    class VehiclePedalsGraphManager : TelemetryGraphManager
    {
        public Selectable BrakeToggle;
        public Selectable AcceleratorToggle;
        public Selectable ClutchToggle;
        public Selectable HandBrakeToggle;

        /// <summary>
        /// All four fields must hold Toggle components; otherwise the as cast gives null and
        /// AddListener throws.
        /// </summary>
        void Start()
        {
            (BrakeToggle as Toggle).onValueChanged.AddListener(OnBrakeValueChanged);
            (AcceleratorToggle as Toggle).onValueChanged.AddListener(OnAcceleratorValueChanged);
            (ClutchToggle as Toggle).onValueChanged.AddListener(OnClutchValueChanged);
            (HandBrakeToggle as Toggle).onValueChanged.AddListener(OnHandBrakeValueChanged);
        }

        void OnBrakeValueChanged(bool status)
        {
            ShowChannel(0, (BrakeToggle as Toggle).isOn);
        }

        void OnAcceleratorValueChanged(bool status)
        {
            ShowChannel(1, (AcceleratorToggle as Toggle).isOn);
        }

        void OnClutchValueChanged(bool status)
        {
            ShowChannel(2, (ClutchToggle as Toggle).isOn);
        }

        void OnHandBrakeValueChanged(bool status)
        {
            // The HandBrakeToggle drives index 3, which is the channel added fourth in
            // CreateChannels.
            ShowChannel(3, (HandBrakeToggle as Toggle).isOn);
        }

        protected override void CreateChannels()
        {
            AddChannel(Color.red, TelemetryId.BrakePedal, false);
            AddChannel(Color.green, TelemetryId.GasPedal, false);
            AddChannel(Color.yellow, TelemetryId.ClutchPedal, false);
            // The fourth channel, index 3, plots TelemetryId.BrakeTrailer, and the HandBrakeToggle
            // handler shows or hides it.
            AddChannel(Color.blue, TelemetryId.BrakeTrailer, false);
        }
    }
}
