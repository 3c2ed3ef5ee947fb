using UnityEngine.UI;

namespace TellaDor.HUD
{
    /// <summary>
    ///     Modo de ruedas de la carretilla lateral Fennorio (180 adelante/atrás, 360) y dial de giro
    /// </summary>
    public class HDES_FennorioLSP_WheelModeInfo : AbstractHComponentDescriptor
    {
        public Image Wheel180Forward;
        public Image Wheel180Reverse;
        public Image Wheel360;
        public Image RotationDial;
    }
}
