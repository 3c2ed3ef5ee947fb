/*
 * Pairs an array of infraction bar images with their counter text, and does the same for errors.
 */
namespace TellaDor.HUD
{
    using UnityEngine;
    using UnityEngine.UI;

    public class HDES_IG_InfractionsBar : AbstractHComponentDescriptor
    {
        public Image[] infractionBars;
        public Text counterInfraction;
        public Image[] errorBars;
        public Text counterError;
    }
}
