/*
 * Holds a vertical layout grid plus buttons for local replay, shutdown and browser.
 */
using UnityEngine.UI;

namespace TellaDor.HUD
{
    /// <summary>
    ///     Panel de resutlados
    /// </summary>
    public class HDES_SimulatorSessions : AbstractHComponentDescriptor
    {
        public VerticalLayoutGroup Grid;
        public Button LocalReplayButton;
        public Button ShutdownButton;
        public Button BrowserButton;
    }
}
