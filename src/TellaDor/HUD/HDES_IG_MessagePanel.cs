/*
 * Holds the layout group that stacks messages and the prefab object for a single message.
 */
namespace TellaDor.HUD
{
    using UnityEngine;
    using UnityEngine.UI;

    public class HDES_IG_MessagePanel : AbstractHComponentDescriptor
    {
        public VerticalLayoutGroup verticalLayout;
        public GameObject messagePanelPrefab;
    }
}
