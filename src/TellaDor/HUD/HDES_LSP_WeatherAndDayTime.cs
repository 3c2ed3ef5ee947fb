using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    /// <summary>
    /// Muestra el clima actual y el dia-noche actual en los LSP
    /// </summary>
    public class HDES_LSP_WeatherAndDayTime : AbstractHComponentDescriptor
    {
        // Lo que hay que hacer es encender y apagar los prefabs adecuados
        // El sprite selecciona entre los posibles iconos
        [Tooltip("El orden de los iconos en esta lista debe respetar el orden del enumerado TDaytime")]
        public Sprite[] DayTimeImages;
        [Tooltip("El orden de los iconos en esta lista debe respetar el orden del enumerado TWeather")]
        public Sprite[] WeatherImages;
        /// <summary>
        /// The current images take their sprite from the arrays above by enum position, so each
        /// array must have an entry for every enum member.
        /// </summary>
        public Image CurrentDayTimeImage;
        public Image CurrentWeatherImage;
    }
}
