using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class HDES_LSP_WaterHeatAndFuel : AbstractHComponentDescriptor
    {
        public Image WaterTemperatureBar;
        public Image WaterIcon;
        public Image FuelBar;
        public Image FuelIcon;

        [Header("Label Icons")]
        public Image[] LabelImages;

        // Progressbar of the water and fuel
        // To paint the water, the max temperature is 125ºC, Warning temperature is 100ºC
        // To paint the fuel, the max level is 100% and has usually the bar in red from 15% (Low fuel is 5%) and then goes to yellow (40%) and then 100% usually is painted in gray.
        [Header("Water Temperature")]
        public float MaxWaterTemperature = 125;
        /// <summary>
        /// The defaults match the comment above: warning at 100 and the scale tops out at 125.
        /// </summary>
        public float WaterWarningTemperature = 100;

        [Header("Fuel Temperature")]
        public float FuelWarningLevel = 0.05f;
    }
}
