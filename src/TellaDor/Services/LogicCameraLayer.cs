using System;
using UnityEngine;

namespace TellaDor.Services
{
    /// <summary>
    /// One camera of a logic camera: its kind (environment, global or passenger: the template it is made from), the
    /// screen it shows on (its whole display, or its part of a display shared by the screens), what it renders and its
    /// field of view.
    /// </summary>
    [Serializable]
    public class LogicCameraLayer
    {
        public LOGIC_CAMERA_LAYER_TYPE LayerType;
        public ScreenConfiguration.ScreenPosition ScreenPosition;
        public bool IsGlobalViewport;
        public LayerMask CullingMask = -1;
        public float FieldOfView = 60f;
    }
}
