using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    /// <summary>
    ///     Login por CIP
    /// </summary>
    public class HDES_CIPLogin : AbstractHComponentDescriptor
    {
        /// <summary>
        /// Campo de texto del CIP
        /// </summary>
        public InputField CIPInputField;

        /// <summary>
        /// Botón de aceptar
        /// </summary>
        public Selectable AcceptButton;

        /// <summary>
        /// Texto del tipo de usuario (alumno o instructor)
        /// </summary>
        public Text UserText;

        /// <summary>
        /// Aviso de formato incorrecto
        /// </summary>
        public Text IncorrectCIPFormat;

        /// <summary>
        /// Grupo de ayuda mientras se escribe
        /// </summary>
        public GameObject InfoHelpGroup;

        /// <summary>
        /// Evento de la FSM de login al aceptar el CIP
        /// </summary>
        public string FsmAcceptEvent;
    }
}
