using UnityEngine.UI;

namespace TellaDor.HUD
{
    /// <summary>
    ///     Indicadores de múltiples funciones para HDES de SP_FascaDescendente y SP_PulpitoDescendente.
    /// </summary>
    public class HDES_MSP_BeltHandbrakePreheating : AbstractHComponentDescriptor
    {
        /// <summary>
        /// Indicador sobre el estado del cinturon de seguridad.
        /// </summary>
        public Image Belt;

        /// <summary>
        /// Indicador sobre el estado del freno de mano.
        /// </summary>
        public Image Handbrake;

        /// <summary>
        /// Indicador sobre el estado del precalentamiento.
        /// </summary>
        public Image Preheating;
    }
}
