/*
 * Holds the single image reference for a brake assistant HUD indicator.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class HDES_BrakeAssistant : AbstractHComponentDescriptor
    {
        public Image BrakeAssistant;
    }
}
