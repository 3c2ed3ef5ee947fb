using UnityEngine;
using UnityEngine.EventSystems;
using Rewired;

namespace Rewired.Integration.UnityUI {
    /// <summary>
    /// Pointer event type.
    /// </summary>
    public enum PointerEventType {

        /// <summary>
        /// Mouse or VR pointer.
        /// </summary>
        Mouse,

        /// <summary>
        /// Touch input.
        /// </summary>
        Touch
    }
}
