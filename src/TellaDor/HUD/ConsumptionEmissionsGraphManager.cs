/*
 * Graphs average consumption, instantaneous consumption and emissions, and shows the average
 * consumption as text as well. Three toggles map to channel indices 0 to 2 through ShowChannel, in
 * the same order as the AddChannel calls in CreateChannels.
 */
using TellaDor.Services.Telemetry;
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    class ConsumptionEmissionsGraphManager : TelemetryGraphManager
    {
        public Selectable AverageFuelToggle;
        public Selectable FuelToggle;
        public Selectable EmissionToggle;
        public Text AverageFuelText;

        void Start()
        {
            (AverageFuelToggle as Toggle).onValueChanged.AddListener(OnAverageFuelValueChanged);
            (FuelToggle as Toggle).onValueChanged.AddListener(OnFuelValueChanged);
            (EmissionToggle as Toggle).onValueChanged.AddListener(OnEmissionValueChanged);
        }

        void OnAverageFuelValueChanged(bool status)
        {
            ShowChannel(0, (AverageFuelToggle as Toggle).isOn);
        }

        void OnFuelValueChanged(bool status)
        {
            ShowChannel(1, (FuelToggle as Toggle).isOn);
        }

        void OnEmissionValueChanged(bool status)
        {
            ShowChannel(2, (EmissionToggle as Toggle).isOn);
        }

        protected override void CreateChannels()
        {
            AddChannel(Color.blue, TelemetryId.AverageFuelConsumption, false);
            AddChannel(Color.yellow, TelemetryId.FuelConsumption, false);
            // Passing true puts emissions on the graph's second Y axis, apart from the two
            // consumption channels.
            AddChannel(Color.red, TelemetryId.Emissions, true);

            // AddValue also appends to the base class list, so it must come after the AddChannel
            // calls. An AddChannel placed after it would be numbered 4 rather than 3.
            AddValue(AverageFuelText, TelemetryId.AverageFuelConsumption);
        }
    }
}
