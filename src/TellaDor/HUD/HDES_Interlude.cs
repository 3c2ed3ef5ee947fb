using UnityEngine.UI;

namespace TellaDor.HUD
{
    /// <summary>
    ///     Panel de interludio
    /// </summary>
    public class HDES_Interlude : AbstractHComponentDescriptor
    {
        /// <summary>
        /// Text component that shows the interlude message; it is set in the inspector.
        /// </summary>
        public Text messageLabel;
    }
}
