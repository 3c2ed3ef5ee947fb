/*
 * Plots brake, accelerator and inching pedal telemetry as graph channels 0, 1 and 2. Start wires
 * three toggles so that each handler shows or hides its channel by index through ShowChannel.
 */
using TellaDor.Services.Telemetry;
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class LogSimPedalsGraphManager : TelemetryGraphManager
    {
        public Selectable BrakeToggle;
        public Selectable AcceleratorToggle;
        public Selectable InchingPedalToggle;

        void Start()
        {
            (BrakeToggle as Toggle).onValueChanged.AddListener(OnBrakeValueChanged);
            (AcceleratorToggle as Toggle).onValueChanged.AddListener(OnAcceleratorValueChanged);
            (InchingPedalToggle as Toggle).onValueChanged.AddListener(OnInchingValueChanged);
        }

        /// <summary>
        /// The toggle's isOn gives the state to apply. The index must match the position of the
        /// brake channel in CreateChannels.
        /// </summary>
        void OnBrakeValueChanged(bool status)
        {
            ShowChannel(0, (BrakeToggle as Toggle).isOn);
        }

        void OnAcceleratorValueChanged(bool status)
        {
            ShowChannel(1, (AcceleratorToggle as Toggle).isOn);
        }

        void OnInchingValueChanged(bool status)
        {
            ShowChannel(2, (InchingPedalToggle as Toggle).isOn);
        }

        protected override void CreateChannels()
        {
            AddChannel(Color.red, TelemetryId.BrakePedal, false);
            AddChannel(Color.green, TelemetryId.GasPedal, false);
            // The inching pedal takes the third slot, index 2, which OnInchingValueChanged
            // targets.
            AddChannel(Color.yellow, TelemetryId.InchingPedal, false);
        }
    }
}
