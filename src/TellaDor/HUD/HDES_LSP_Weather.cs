using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    /// <summary>
    /// Uses arrays of Images that are switched on and off, unlike the sprite-swapping
    /// WeatherAndDayTime panel.
    /// </summary>
    public class HDES_LSP_Weather : AbstractHComponentDescriptor
    {
        // Lo que hay que hacer es encender y apagar los prefabs adecuados
        // El sprite selecciona entre los posibles iconos
        public Image[] Weather;
        public Image[] DayTime;
    }
}
