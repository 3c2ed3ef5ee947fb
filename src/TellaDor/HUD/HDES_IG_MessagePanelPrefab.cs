/*
 * Icon and text references of a single message entry.
 */
namespace TellaDor.HUD
{
    using UnityEngine;
    using UnityEngine.UI;

    public class HDES_IG_MessagePanelPrefab : AbstractHComponentDescriptor
    {
        public Image icon;
        public Text message;
    }
}
