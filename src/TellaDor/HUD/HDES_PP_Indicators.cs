/*
 * Holds ten Image references for the PP panel: the 2H, 4H and 4L transfer modes, the differential,
 * one image per wheel corner and two block indicators.
 */
using UnityEngine.UI;

namespace TellaDor.HUD
{
    /// <summary>
    ///     Panel con indicadores de PP_Descendente
    /// </summary>
    public class HDES_PP_Indicators : AbstractHComponentDescriptor
    {
        public Image Transfer2H;
        public Image Transfer4H;
        public Image Transfer4L;
        public Image Differential;
        public Image WheelFR;
        public Image WheelFL;
        public Image WheelBR;
        public Image WheelBL;
        public Image Block1;
        public Image Block2;
    }
}
