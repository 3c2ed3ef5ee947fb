/*
 * Shows the injected runtime dialog once, in Start, and wires its two buttons to the popup node's
 * Confirm and Cancel.
 */
using UnityEngine;
using Zenject;

namespace RouteCreator
{
    public class ConfirmPopupUI : MonoBehaviour
    {
        [Inject]
        private TMRuntimeDialog dialog;

        [SerializeField]
        private ConfirmPopup node;

        [SerializeField]
        private string title;

        [SerializeField]
        private string subtitle;

        [SerializeField]
        private string content;

        /// <summary>
        /// The node's creator sets this right after creating the popup. Start runs later, so the
        /// dialog shows the new value.
        /// </summary>
        public string Subtitle { get { return subtitle; } set { subtitle = value; } }

        private void Start()
        {
            dialog.ShowDialog(title, subtitle, content, node.Confirm, node.Cancel);
        }
    }
}
