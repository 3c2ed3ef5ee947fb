/*
 * Holds the weather icon and the time-of-day icon images.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class HDES_IG_WeatherAndTime : AbstractHComponentDescriptor
    {
        public Image weatherIcon;
        public Image timeIcon;
    }
}
