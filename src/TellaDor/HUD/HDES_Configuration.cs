using UnityEngine.UI;

namespace TellaDor.HUD
{
    /// <summary>
    ///     Menú de configuración
    /// </summary>
    public class HDES_Configuration : AbstractHComponentDescriptor
    {
        /// <summary>
        /// Rejilla de parámetros
        /// </summary>
        public VerticalLayoutGroup GridGameObject;

        public Selectable AcceptButton;
        public Selectable CancelButton;
    }
}
