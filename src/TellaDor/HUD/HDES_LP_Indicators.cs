/*
 * Holds four Bar references for the LP fuel and temperature gauges.
 */
namespace TellaDor.HUD
{
    public class HDES_LP_Indicators : AbstractHComponentDescriptor
    {
        public Bar FuelBar;
        public Bar WaterTemperatureBar;
        public Bar ConverterOilTemperatureBar;
        public Bar HydraulicOilTemperatureBar;
    }
}
