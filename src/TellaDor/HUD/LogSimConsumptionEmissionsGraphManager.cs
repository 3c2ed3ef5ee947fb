/*
 * Graphs fuel consumption in liters per hour and emissions, with one toggle per channel. Channel
 * indices 0 and 1 follow the order of AddChannel calls in CreateChannels.
 */
using TellaDor.Services.Telemetry;
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class LogSimConsumptionEmissionsGraphManager : TelemetryGraphManager
    {
        public Selectable FuelToggle;
        public Selectable EmissionToggle;

        void Start()
        {
            (FuelToggle as Toggle).onValueChanged.AddListener(OnFuelValueChanged);
            (EmissionToggle as Toggle).onValueChanged.AddListener(OnEmissionValueChanged);
        }
        
        void OnFuelValueChanged(bool status)
        {
            ShowChannel(0, (FuelToggle as Toggle).isOn);
        }

        void OnEmissionValueChanged(bool status)
        {
            ShowChannel(1, (EmissionToggle as Toggle).isOn);
        }

        protected override void CreateChannels()
        {
            AddChannel(Color.cyan, TelemetryId.FuelConsumptionLiterHour, false);
            // Passing true puts emissions on the second Y axis, separate from the fuel scale.
            AddChannel(Color.red, TelemetryId.Emissions, true);
        }
    }
}
