/*
 * Holds the session header texts, namely title, simulator, IP, date, hour and student name, plus
 * the exit-session Button.
 */
using UnityEngine.UI;

namespace TellaDor.HUD
{
    /// <summary>
    ///     Panel de replay
    /// </summary>
    public class HDES_Replay_GeneralPanel : AbstractHComponentDescriptor
    {
        public Text Title;
        public Text SimulatorText;
        public Text IPText;
        public Text DateText;
        public Text HourText;
        public Text StudentNameText;
        public Button ExitSession;
    }
}
