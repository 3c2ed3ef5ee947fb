/*
 * Holds the TextMeshPro label that shows the timer.
 */
using UnityEngine;
using TMPro;

namespace TellaDor.HUD
{
    public class HDES_IG_Timer : AbstractHComponentDescriptor
    {
        public TMP_Text TimerText;
    }
}
