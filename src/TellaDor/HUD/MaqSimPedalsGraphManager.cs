/*
 * Plots brake and accelerator pedal telemetry as graph channels 0 and 1, each with a toggle that
 * shows or hides it through ShowChannel.
 */
using TellaDor.Services.Telemetry;
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    class MaqSimPedalsGraphManager : TelemetryGraphManager
    {
        public Selectable BrakeToggle;
        public Selectable AcceleratorToggle;

        void Start()
        {
            (BrakeToggle as Toggle).onValueChanged.AddListener(OnBrakeValueChanged);
            (AcceleratorToggle as Toggle).onValueChanged.AddListener(OnAcceleratorValueChanged);
        }

        void OnBrakeValueChanged(bool status)
        {
            ShowChannel(0, (BrakeToggle as Toggle).isOn);
        }

        void OnAcceleratorValueChanged(bool status)
        {
            ShowChannel(1, (AcceleratorToggle as Toggle).isOn);
        }

        protected override void CreateChannels()
        {
            // Call order sets the ids: brake 0 and accelerator 1, as the handlers expect.
            AddChannel(Color.red, TelemetryId.BrakePedal, false);
            AddChannel(Color.green, TelemetryId.GasPedal, false);
        }
    }
}
