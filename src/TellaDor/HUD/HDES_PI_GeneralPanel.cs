/*
 * Holds the title label of a general panel.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class HDES_PI_GeneralPanel : AbstractHComponentDescriptor
    {
        public Text Title;
    }
}
