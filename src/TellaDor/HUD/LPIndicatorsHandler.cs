/*
 * Draws the fuel gauge and three temperature bars using the base indicator handler's bar helpers.
 * Fuel follows the FillRate bus key. The water temperature bar shows a fixed value of 75, or 150
 * while an overheating breakdown is active. The converter and hydraulic oil bars always show 75.
 */
using VehicleDynamics.Breakdown;

namespace TellaDor.HUD {
    public class LPIndicatorsHandler : MSPIndicatorsHandler {
        /// <summary>
        /// Value drawn on the water temperature bar; OnVehicleBreakdown switches it between 75 and
        /// 150.
        /// </summary>
        private float fakeWaterTemperature = 75f;

        protected HDES_LP_Indicators _descIndicators;

        /// <summary>
        /// The descriptor must be read before ForceDisplayIndicators, which uses its bars to hide
        /// all of them.
        /// </summary>
        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor) {
            _descIndicators = base.GetComponent<HDES_LP_Indicators>();
            base.InitializeComponent(screen, descriptor);
            ForceDisplayIndicators(false);
        }

        protected override void SubscribeToBus() {
            base.SubscribeToBus();

            // FillRate redraws the fuel bar on change; Breakdown is a write subscription, so every
            // breakdown write is handled.
            databus.SubscribeOnChangeValue(DataBusKey.FillRate, new System.Action<DataBusObject>(DrawFuelBar));
            databus.SubscribeOnWriteValue(DataBusKey.Breakdown, new System.Action<DataBusObject>(OnVehicleBreakdown));
        }

        protected override void UnsubscribeToBus() {
            base.UnsubscribeToBus();

            databus.UnsubscribeOnChangeValue(DataBusKey.FillRate, new System.Action<DataBusObject>(DrawFuelBar));
            databus.UnsubscribeOnWriteValue(DataBusKey.Breakdown, new System.Action<DataBusObject>(OnVehicleBreakdown));
        }

        /// <summary>
        /// Redraws every bar: fuel from the bus with a fallback of 0, the others from fixed values.
        /// </summary>
        protected override void DisplayIndications(bool state) {
            DrawFuelBar(new DataBusObject(DataBusKey.FillRate, GetValue(DataBusKey.FillRate, 0.0f)));
            DrawWaterTemperatureBarFakeValues(fakeWaterTemperature);
            DrawConverterOilTemperatureBarFakeValues(75f);
            DrawHydraulicOilTemperatureBarFakeValues(75f);
        }

        /// <summary>
        /// Shows or hides every segment of all four bars.
        /// </summary>
        protected override void ForceDisplayIndicators(bool state) {
            EnableBar(_descIndicators.FuelBar.BarComponents, state);
            EnableBar(_descIndicators.WaterTemperatureBar.BarComponents, state);
            EnableBar(_descIndicators.ConverterOilTemperatureBar.BarComponents, state);
            EnableBar(_descIndicators.HydraulicOilTemperatureBar.BarComponents, state);
        }

        private void DrawFuelBar(DataBusObject dataBusObject) {
            DrawBar(dataBusObject, _descIndicators.FuelBar);
        }

        private void DrawWaterTemperatureBar(DataBusObject dataBusObject) {
            DrawBar(dataBusObject, _descIndicators.WaterTemperatureBar);
        }

        private void DrawConverterOilTemperatureBar(DataBusObject dataBusObject) {
            DrawBar(dataBusObject, _descIndicators.ConverterOilTemperatureBar);
        }

        private void DrawHydraulicOilTemperatureBar(DataBusObject dataBusObject) {
            DrawBar(dataBusObject, _descIndicators.HydraulicOilTemperatureBar);
        }

        private void DrawWaterTemperatureBarFakeValues(float value) {
            DrawBarFakeValues(value, _descIndicators.WaterTemperatureBar);
        }

        private void DrawConverterOilTemperatureBarFakeValues(float value) {
            DrawBarFakeValues(value, _descIndicators.ConverterOilTemperatureBar);
        }

        private void DrawHydraulicOilTemperatureBarFakeValues(float value) {
            DrawBarFakeValues(value, _descIndicators.HydraulicOilTemperatureBar);
        }

        /// <summary>
        /// For an Overheating breakdown, sets the water value to 150 when broken down and 75 when
        /// repaired; any other breakdown Id leaves the value unchanged but still redraws the bar.
        /// </summary>
        private void OnVehicleBreakdown(DataBusObject dataBusObject) {
            if (dataBusObject.Value is Breakdown) {
                bool failure = ((Breakdown)dataBusObject.Value).IsBrokenDown;
                if (((Breakdown)dataBusObject.Value).Id == Id.Overheating) {
                    if (failure) {
                        fakeWaterTemperature = 150;
                    }
                    if (!failure) {
                        fakeWaterTemperature = 75;
                    }
                }
                DrawWaterTemperatureBarFakeValues(fakeWaterTemperature);
            }
        }
    }
}
