/*
 * Lists the three input device kinds: mouse, touch and VR controller.
 */
namespace RTG
{
    public enum InputDeviceType
    {
        Mouse,
        Touch,
        VRController
    }
}
