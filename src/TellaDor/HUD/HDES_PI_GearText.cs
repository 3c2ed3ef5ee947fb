/*
 * Holds the label that displays the gear.
 */
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class HDES_PI_GearText : AbstractHComponentDescriptor
    {
        public Text GearText;
    }
}
