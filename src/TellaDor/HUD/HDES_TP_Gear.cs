using UnityEngine.UI;

namespace TellaDor.HUD
{
    /// <summary>
    ///     Panel con indicadores de información de TP
    /// </summary>
    public class HDES_TP_Gear : AbstractHComponentDescriptor
    {
        /// <summary>
        /// Indicador de letra del modo del cambio de marchas
        /// </summary>
        public Text Mode;

        /// <summary>
        /// LedGearText con indica borroso de marcha con el fondo negro
        /// </summary>
        public LedGearText BigGears;

        /// <summary>
        /// LedGearText con indica borroso de marcha con el fondo blanco
        /// </summary>
        public LedGearText LittleGears;
    }
}
