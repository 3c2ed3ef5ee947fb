// Stand-in for UnityEngine.XR (Unity engine): XRSettings keeps the device loaded by name and whether XR
// is on; a headset is present only when the host says one is plugged in (InputDevice) and a device is
// loaded. No compositor runs here, so XRStats has no statistics to give.
namespace UnityEngine.XR
{
    public static class XRSettings
    {
        internal static string loadedDevice = string.Empty;

        public static bool enabled { get; set; }

        // "None" or an empty name unloads the device, as in Unity.
        public static void LoadDeviceByName(string deviceName)
        {
            loadedDevice = deviceName == null || deviceName == "None" ? string.Empty : deviceName;
            if (loadedDevice.Length == 0)
            {
                enabled = false;
            }
        }
    }

    public static class XRDevice
    {
        public static bool isPresent
        {
            get { return InputDevice.XRHeadsetConnected && XRSettings.loadedDevice.Length > 0; }
        }
    }

    public static class XRStats
    {
        public static bool TryGetDroppedFrameCount(out int droppedFrameCount)
        {
            droppedFrameCount = 0;
            return false;
        }

        public static bool TryGetFramePresentCount(out int framePresentCount)
        {
            framePresentCount = 0;
            return false;
        }

        public static bool TryGetGPUTimeLastFrame(out float gpuTimeLastFrame)
        {
            gpuTimeLastFrame = 0f;
            return false;
        }
    }
}
