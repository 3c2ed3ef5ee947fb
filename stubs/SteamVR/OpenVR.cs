// Stand-in for OpenVR's enums (Valve.VR, openvr_api.cs): the buttons and tracked device classes, with
// OpenVR's values.
namespace Valve.VR
{
    public enum EVRButtonId
    {
        k_EButton_ApplicationMenu = 1,
        k_EButton_Axis0 = 32,
        k_EButton_Axis1 = 33
    }

    public enum ETrackedDeviceClass
    {
        HMD = 1,
        Controller = 2
    }
}
