/*
 * Holds the replay panel's slider, information label, play and pause buttons and replay time text.
 */
using UnityEngine.UI;

namespace TellaDor.HUD
{
    /// <summary>
    ///     Panel de replay
    /// </summary>
    public class HDES_Replay : AbstractHComponentDescriptor
    {
        public HSlider slider;
        public Text labelInformation;
        public HEventButton playButton;
        public HEventButton pauseButton;
        public Text replayTime;
    }
}
