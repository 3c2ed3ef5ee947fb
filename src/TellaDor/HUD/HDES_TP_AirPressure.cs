/*
 * Pairs main and secondary air pressure needles, each with an offset the inspector limits to the
 * range -4 to 4, plus one pressure telltale image for each.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class HDES_TP_AirPressure : AbstractHComponentDescriptor
    {
        [Range(-4, 4)]
        public float MainNeedleOffset = 0;
        public Needle AirPressureMainNeedle;

        [Range(-4, 4)]
        public float SecondaryNeedleOffset = 0;
        public Needle AirPressureSecondaryNeedle;

        public Image MainPressureTelltale;
        public Image SecondaryPressureTelltale;
    }
}
