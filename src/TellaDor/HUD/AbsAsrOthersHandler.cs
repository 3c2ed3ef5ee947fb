/*
 * Shows or hides the descriptor's wiper graphic by setting its color alpha to 1 or 0 while keeping
 * its RGB values.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class AbsAsrOthersHandler
    {
        private HDES_TP_AbsAsrOthers _descriptor;

        public AbsAsrOthersHandler(HDES_TP_AbsAsrOthers descriptor)
        {
            _descriptor = descriptor;
        }

        internal void SetWipers(bool v)
        {
            SetActive(_descriptor.Wiper, v);
        }

        public void SetActive(Graphic graphic, bool set)
        {
            Color c = graphic.color;
            c.a = set ? 1 : 0;
            graphic.color = c;
        }
    }
}
