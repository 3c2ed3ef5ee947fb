namespace TellaDor.HUD
{
    /// <summary>
    ///     Panel con los indicadores del LP_BasicParameters
    /// </summary>
    public class HDES_LP_BasicParameters : AbstractHComponentDescriptor
    {
        /// <summary>
        /// Time, speed and height use LED readouts, while the level indicators below use Bar
        /// components.
        /// </summary>
        public ArrayLedTimer TimeTravel;
        public LedKilometer Speed;
        public LedKilometer Height;

        // Indicators
        public Bar Fuel;
        public Bar WaterTemperature;
        public Bar BatteryStatus;
    }
}
