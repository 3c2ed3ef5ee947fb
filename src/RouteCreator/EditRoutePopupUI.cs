/*
 * Opens the edit panel with the node's editor in Start and turns off the keyboard map while the
 * panel is open. Close turns the map back on before destroying the node.
 */
using TrainingManager;
using UnityEngine;

namespace RouteCreator
{
    public class EditRoutePopupUI : MonoBehaviour
    {
        [SerializeField]
        private EditRoutePopup node = default;

        [SerializeField]
        private EditRoutePanelController panel = default;

        private void Start()
        {
            Setup();
        }

        private void Setup()
        {
            panel.Open(node.Editor);
            panel.SetKeyboardMapEnabled(false);
        }

        public void Close()
        {
            panel.SetKeyboardMapEnabled(true);
            node.Collapse();
        }
    }
}
