using UnityEngine.UI;

namespace TellaDor.HUD
{
    /// <summary>
    ///     Indicadores de datos internos del driver display
    /// </summary>
    public class HDES_TP_DriverDisplay:AbstractHComponentDescriptor
    {
        /// <summary>
        /// Indicador de odometro.
        /// </summary>
        public Text OdometerText;

        /// <summary>
        /// Indicador de la distancia recorrida.
        /// </summary>
        public Text DistanceTraveledText;

        /// <summary>
        /// Indicador de la distancia media.
        /// </summary>
        public Text AverageDistanceText;

        /// <summary>
        /// Indicador de la autonomia.
        /// </summary>
        public Text AutonomyText;

        /// <summary>
        /// Indicador de consumo actual.
        /// </summary>
        public Text CurrentFuelConsumptionText;

        /// <summary>
        /// Indicador de consumo medio.
        /// </summary>
        public Text AverageFuelConsumptionText;

        /// <summary>
        /// Al estilo calendario, texto indicador del tiempo recorrido.
        /// </summary>
        public Text TimeTravelText;

        /// <summary>
        /// Imagen para el logo de la marca del driver display en caso de utilizar el BrandLogo Específico.
        /// </summary>
        public Image BrandLogo;
    }
}
