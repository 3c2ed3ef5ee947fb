/*
 * Holds the LP gear panel's images: an array of per-gear images plus direction and mode
 * indicators.
 */
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class HDES_LP_Gear : AbstractHComponentDescriptor
    {
        // Forward and Revers marchas
        public Image[] Gears;
        public Image Forward;
        public Image Neutral;
        public Image Reverse;
        public Image Automatic;
        public Image Manual;
    }
}
