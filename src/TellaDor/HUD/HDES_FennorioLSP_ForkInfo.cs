using UnityEngine.UI;

namespace TellaDor.HUD
{
    /// <summary>
    ///     Información de la horquilla de la carretilla Fennorio: velocidad, altura, masa y cargas
    /// </summary>
    public class HDES_FennorioLSP_ForkInfo : AbstractHComponentDescriptor
    {
        public Image SpeedIcon;
        public Image SpeedMask;
        public Image SpeedBar;
        public Image LifterIcon;
        public Image LifterMask;
        public Image LifterBar;
        public Image MassMask;
        public Image MilimetersMask;
        public Text LiftText;
        public Text MassText;
        public Text SuccessfullLoadsText;

        /// <summary>
        /// Altura mínima (mm) a partir de la cual se muestra la altura
        /// </summary>
        public float MinHeightShowed;
    }
}
