// What the vehicle assets hold for the network sync of the user vehicles' visuals, built in code as the host builds
// the other vehicle assets: the truck model's lights carry their sync (VehicleLightsSync, the sync that the editor's
// AddBehaviour gives them), a net object of their own that the simulator spawns with its scene's net objects and that
// the instructor post hangs from its copy of the student's truck.
using UnityEngine;

namespace TellaDor.Host
{
    public static class VehicleVisualsSync
    {
        // The truck model's lights and their sync; returns them, a spawnable object of the network manager.
        public static GameObject RigidTruckLights(GameObject model)
        {
            var lights = model.GetComponentInChildren<VehicleLightsDescriptor>(true).gameObject;
            NetAuthorityBehaviour.AddBehaviour<VehicleLightsSync>(lights);
            return lights;
        }
    }
}
