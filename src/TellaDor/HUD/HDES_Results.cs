using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    /// <summary>
    ///     Panel de resutlados
    /// </summary>
    public class HDES_Results : AbstractHComponentDescriptor
    {
        /// <summary>
        /// Two menu levels, each with its own root object and its own VerticalLayoutGroup grid.
        /// </summary>
        public Text SubtittleText;
        public Text TittleText;
        public VerticalLayoutGroup GridLevel1;
        public VerticalLayoutGroup GridLevel2;
        public GameObject MenuLevel1;
        public GameObject MenuLevel2;
        /// <summary>
        /// Accept and back are Selectables, so any selectable control can be assigned.
        /// </summary>
        public Selectable AcceptButton;
        public Selectable BackButton;

        /// <summary>
        /// Imagen de la barra de tiempo de resultados.
        /// </summary>
        public Image TimeBar;

        /// <summary>
        /// imagenes de cada número de las décimas del contador de tiempo
        /// </summary>
        public Image TenMinute, UnitMinute, TenSecond, UnitSecond;
    }
}
