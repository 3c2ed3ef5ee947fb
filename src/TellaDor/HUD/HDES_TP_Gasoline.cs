namespace TellaDor.HUD
{
    /// <summary>
    ///     Indicadores básicos para todas como de la versión de gasolina de un coche como un TP
    /// </summary>
    public class HDES_TP_Gasoline : AbstractHComponentDescriptor
    {
        /// <summary>
        /// Fuel and engine temperature each drive their own Needle.
        /// </summary>
        public Needle FuelNeedle;
        public Needle EngineTemperatureNeedle;
    }
}
