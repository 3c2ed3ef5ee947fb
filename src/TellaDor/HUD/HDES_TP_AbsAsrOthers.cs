using UnityEngine.UI;

namespace TellaDor.HUD
{
    /// <summary>
    ///     Indicadores de múltiples funciones para HDES
    /// </summary>
    public class HDES_TP_AbsAsrOthers : AbstractHComponentDescriptor
    {
        /// <summary>
        /// Image para el freno de mano
        /// </summary>
        public Image HandBrake;

        /// <summary>
        /// Image para el ASR
        /// </summary>
        public Image ASR;

        /// <summary>
        /// Image for the ABS lamp. ASR and ESP each have a separate Engaged image for their active
        /// state, but ABS has only this one Image. OnboardTechnologies uses the same split with its
        /// Running images for ESP and ASR.
        /// </summary>
        public Image ABS;

        /// <summary>
        /// Image para el ESP
        /// </summary>
        public Image ESP;

        /// <summary>
        /// Image para el Indicador del ASR cuando esta activo.
        /// </summary>
        public Image ASREngaged;

        /// <summary>
        /// Image para el Indicador del ESP cuando esta activo.
        /// </summary>
        public Image ESPEngaged;

        /// <summary>
        /// Image para el cinturón de seguridad
        /// </summary>
        public Image Belt;

        /// <summary>
        /// Image para el bloqueo de diferencial
        /// </summary>
        public Image DifferentialLock;

        /// <summary>
        /// Image para el sensor de estabilidad
        /// </summary>
        public Image StabilitySensor;

        /// <summary>
        /// Image para los limpiaparabrisas
        /// </summary>
        public Image Wiper;

        /// <summary>
        /// Imagen para el warning de parada reglamentaria
        /// </summary>
        public Image StopRequestedCommon;

        /// <summary>
        /// Imagen para el warning de parada minusvalidos
        /// </summary>
        public Image StopRequestedHandicapped;

        /// <summary>
        /// Image para el airbag
        /// </summary>
        public Image Airbag;
    }
}
