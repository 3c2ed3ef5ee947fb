using UnityEngine;

namespace minimap
{
    /// <summary>
    /// Logic side of the minimap: the camera that renders the minimap
    /// </summary>
    public class LogicMinimap : MonoBehaviour
    {
        [SerializeField]
        private Camera minimapCamera;

        public Camera MinimapCamera { get { return minimapCamera; } }
    }
}
