using UnityEngine.UI;

namespace TellaDor.HUD
{
    /// <summary>
    ///     Login menu
    /// </summary>
    public class HDES_LoginMenu : AbstractHComponentDescriptor
    {
        /// <summary>
        /// Título del aviso.
        /// </summary>
        public Text warningTitle;

        /// <summary>
        /// Titulo de la pantalla
        /// </summary>
        public Text screenTitle;

        /// <summary>
        /// Información de descarga.
        /// </summary>
        public Text statusInfoDownload;

        /// <summary>
        /// Botón de login
        /// </summary>
        public Selectable loginButton;

        /// <summary>
        /// Botón de configuracion
        /// </summary>
        public Selectable configurationButton;

        /// <summary>
        /// Botón de actualizar
        /// </summary>
        public Selectable updateButton;

        /// <summary>
        /// Indicador de imagen de configuración
        /// </summary>
        public Image configurationImage;

        /// <summary>
        /// Indicador de imagen del timming
        /// </summary>
        public Image timingImage;
    }
}
