using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class HDES_LSP_DrivingTimeAndKmh : AbstractHComponentDescriptor
    {
        /// <summary>
        /// MinutesSlot and SecondsSlot hold one Text per slot, with MinuteSeparator between the two
        /// groups and MinLabel after them.
        /// </summary>
        [Header("Driving Time")]
        public Text[] MinutesSlot;
        public Text MinuteSeparator;
        public Text[] SecondsSlot;
        public Text MinLabel;

        [Header("Speed")]
        // Difference between the one who has "Km/h" and the one with "V" is that the first one has size 2x, and the other 1.25x 
        public Text[] SpeedSlot;
        public Text SpeedLabel;
    }
}
