// The rear-gear camera, as the assets hold it: a second environment camera of the main logic camera (a layer of the
// product's camera settings, on the main screen), and on the forklift (LOGSIM, host/LogSim.cs) the vehicle component
// that shows it while the gear selector's fixed reverse button is the last pressed and hides it on neutral or drive
// (RearGearCameraController).
using TellaDor.Services;
using UnityEngine;

namespace TellaDor.Host
{
    public static class RearGearCamera
    {
        // The index of the rear-gear camera among the main logic camera's environment cameras.
        public const int Index = 1;

        public static void AddLayer(LogicCameraSetting main)
        {
            main.Layers = new[] { main.Layers[0], new LogicCameraLayer { LayerType = LOGIC_CAMERA_LAYER_TYPE.LAYER_ENVIRONMENT, ScreenPosition = ScreenConfiguration.ScreenPosition.Main } };
        }

        public static void Equip(GameObject vehicleComponents)
        {
            TellaDorHost.SetSerializedField(vehicleComponents.AddComponent<RearGearCameraController>(), "_rearCameraIndex", Index);
        }
    }
}
