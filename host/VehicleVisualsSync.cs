// What the vehicle assets hold for the network sync of the user vehicles' visuals, built in code as the host builds
// the other vehicle assets: the truck model's lights carry their sync (VehicleLightsSync, the sync that the editor's
// AddBehaviour gives them), a net object of their own that the simulator spawns with its scene's net objects and that
// the instructor post hangs from its copy of the student's truck; its model's skins, wipers, optional parts and plates
// carry theirs (VehicleSkinSync, WipersSync, VehicleOptionalSync, PlatesSync) on the model's own net object.
using System.Linq;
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

        // The truck model's plates: a pivot at the front and one at the back, each showing the row of the plates' atlas
        // that its creator draws (a plate model with its renderer), and their sync.
        public static void RigidTruckPlates(GameObject model)
        {
            var plates = model.AddComponent<PlateDescriptor>();
            var plate = UnityHost.CreatePrefab("RigidTruckPlate");
            plate.AddComponent<MeshRenderer>();
            plates.GosToInstiantate.Add(plate);
            plates.TransformPivots = new[] { ("FrontPlate", 4.6f), ("RearPlate", -4.6f) }.Select(pivot =>
            {
                var transform = UnityHost.BuildAsset(() => new GameObject(pivot.Item1)).transform;
                transform.SetParent(model.transform, false);
                transform.localPosition = new Vector3(0f, 0.6f, pivot.Item2);
                return new VehicleTextureDescriptor.MyList { TransformPivot = transform, RandomPositionEnable = true };
            }).ToArray();
            NetAuthorityBehaviour.AddBehaviour<PlatesSync>(model);
        }

        // The truck model's skin sync (its skins are not in the sources, and nothing puts one on: the replay's skin player
        // expects the vehicle to wear one), its wipers' animator (its controller's "Wipers" layer) and its optional parts
        // (a beacon and a toolbox, hidden by default), each with its sync.
        public static void RigidTruckVisuals(GameObject model)
        {
            NetAuthorityBehaviour.AddBehaviour<VehicleSkinSync>(model);
            var animator = model.AddComponent<Animator>();
            animator.AddLayer("Wipers");
            model.AddComponent<VehicleWipersDescriptor>().WiperAnimator = animator;
            NetAuthorityBehaviour.AddBehaviour<WipersSync>(model);
            model.AddComponent<OptionalGameObjectsDescriptor>().optionalGameObjects = new[] { "Beacon", "Toolbox" }.Select(name =>
            {
                var part = UnityHost.BuildAsset(() => new GameObject(name));
                part.transform.SetParent(model.transform, false);
                part.SetActive(false);
                return part;
            }).ToList();
            NetAuthorityBehaviour.AddBehaviour<VehicleOptionalSync>(model);
            RigidTruckPlates(model);
        }
    }
}
