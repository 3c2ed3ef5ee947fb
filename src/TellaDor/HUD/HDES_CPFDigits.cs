using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    /// <summary>
    ///     Formulario de dígitos del CPF
    /// </summary>
    public class HDES_CPFDigits : AbstractHComponentDescriptor
    {
        /// <summary>
        /// Título del formulario
        /// </summary>
        public Text formTitle;

        /// <summary>
        /// Rejilla donde se crean los dígitos
        /// </summary>
        public LayoutGroup grid;

        /// <summary>
        /// Grupo de ayuda (CanvasGroup) que se muestra al completar el CPF
        /// </summary>
        public GameObject infoHelpGroup;

        /// <summary>
        /// Evento de la FSM al confirmar la lectura del CPF
        /// </summary>
        public string CPFConfirmReadEventName;
    }
}
