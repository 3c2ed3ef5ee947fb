using UnityEngine;

namespace TellaDor.HUD
{
    /// <summary>
    /// Panel of the canvas that RearviewDescriptor hangs from a rear-view camera: it knows whether it belongs to
    /// the right rear view (the left ones are turned 180 degrees).
    /// </summary>
    public class IG_RearviewPanelHandler : MonoBehaviour
    {
        public bool isRightRearview;
    }
}
