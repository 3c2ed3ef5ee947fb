using UnityEngine.UI;

namespace TellaDor.HUD
{
    /// <summary>
    ///     Panel con los indicadores exclusivos de la grúa JGR_150
    /// </summary>
    public class HDES_FennorioLSP_Indicators : AbstractHComponentDescriptor
    {
        public Image Warning;
        public Image DeadMan;
        public Image HighTemperature;
        /// <summary>
        /// BatteryLevel and EmptyBattery are separate images, so the two battery states are
        /// assigned independently.
        /// </summary>
        public Image Collision;
        public Image TurtleMode;
        public Image ParkingBreak;
        public Image BatteryLevel;
        public Image EmptyBattery;
    }
}
