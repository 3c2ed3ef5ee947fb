// What the vehicle assets hold for the visuals of the user vehicles, built in code as the host builds the other vehicle
// assets: the truck's lights (the Light components of its model's lights descriptor, by group: side lights, dipped and
// full beams, fog lamps, turn signals, reversing, brake and hazard lights), and the validator that each motor
// vehicle's root prefab carries (MotorVehicleRootValidator). The Unity editor runs the descriptors' validation on the
// vehicle prefabs as it loads them; the host does it once it has built the vehicle database (ValidateDescriptors):
// each descriptor that finds a part missing or a field left empty is logged with what it reports. The motor vehicles'
// telemetry panels (ExtendedTelemetryGUI) and the vehicle service's controller that cycles them (TelemetryGUIController).
// The truck's overheated engine smokes (its model's OverHeatSmokeDescriptor, the breakdown Overheating).
using System.Collections.Generic;
using System.Linq;
using TellaDor.Services;
using UnityEngine;
using VehicleFactory;

namespace TellaDor.Host
{
    public static class VehicleVisuals
    {
        private const string LogTag = "VehicleDescriptors";

        // Where the overheated engine's smoke comes out, on the truck's model.
        public static readonly Vector3 EngineSmokePosition = new Vector3(0f, 1.8f, 2.6f);

        private static readonly List<GameObject> SpawnableRoots = new List<GameObject>();

        // The truck's lights, a pair of each (left and right), under its model's lights descriptor.
        public static void RigidTruckLights(GameObject model)
        {
            var descriptor = model.GetComponentInChildren<VehicleLightsDescriptor>(true);
            descriptor.positionLights = Lights(descriptor, "Position");
            descriptor.beamLights = Lights(descriptor, "DippedBeam");
            descriptor.fullBeamLights = Lights(descriptor, "FullBeam");
            descriptor.frontFogLights = Lights(descriptor, "FrontFog");
            descriptor.rearFogLights = Lights(descriptor, "RearFog");
            descriptor.leftBlinkerLights = Lights(descriptor, "LeftBlinker");
            descriptor.rightBlinkerLights = Lights(descriptor, "RightBlinker");
            descriptor.rearGearLights = Lights(descriptor, "RearGear");
            descriptor.brakeLights = Lights(descriptor, "Brake");
            descriptor.rearEmergencyLights = Lights(descriptor, "Emergency");
        }

        // The root of a motor vehicle carries the validator of its parts, its dynamics' telemetry panel (hidden) and the
        // engine's overheating among its breakdowns, and is a spawnable object of the network manager (the instructor post makes its copy of the student's).
        public static void MotorVehicleRoot(GameObject root)
        {
            root.AddComponent<MotorVehicleRootValidator>();
            root.AddComponent<VehicleDynamics.ExtendedTelemetryGUI>();
            var breakdowns = typeof(VehicleDynamics.Breakdown.BaseBreakdownController).GetField("breakdowns", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
            ((List<VehicleDynamics.Breakdown.Breakdown>)breakdowns.GetValue(root.GetComponent<VehicleDynamics.Breakdown.BaseBreakdownController>())).Add(new VehicleDynamics.Breakdown.Overheating());
            SpawnableRoots.Add(root);
        }

        // The vehicle service, under which the user vehicles hang, shows their telemetry panels in turn, then none, on
        // the dynamics info button (TelemetryGUIController).
        public static void VehicleService(GameObject prefab)
        {
            prefab.AddComponent<TellaDor.Avatar.UI.TelemetryGUIController>();
        }

        // The truck's model follows the student's on the instructor post: its transform is synchronized (the sync that
        // the editor's AddBehaviour gives it), and it is a spawnable object of the network manager (the registry's replay
        // object under its GUID may be another truck's model built alike). It holds where its overheated engine smokes (OverHeatSmokeDescriptor: the
        // smoke's particles, a prefab that the scene creates on the network when the engine overheats).
        public static void RigidTruckModel(GameObject model)
        {
            NetAuthorityBehaviour.AddBehaviour<TransformSync>(model);
            SpawnableRoots.Add(model);
            SpawnableRoots.Add(VehicleVisualsSync.RigidTruckLights(model));
            VehicleVisualsSync.RigidTruckVisuals(model);
            var smoke = model.AddComponent<OverHeatSmokeDescriptor>();
            smoke.smokePrefab = UnityHost.CreatePrefab("OverHeatSmoke");
            smoke.smokePrefab.AddComponent<UnityEngine.Networking.NetworkIdentity>();
            UnityHost.BuildAsset(() => new GameObject("Particles")).AddComponent<ParticleSystem>().transform.SetParent(smoke.smokePrefab.transform, false);
            smoke.smokePosition = EngineSmokePosition;
        }

        // The network manager prefab's spawnable objects: the roots of the motor vehicles and the truck's model (of the
        // database built at this start, just before it).
        public static void SpawnablePrefabs(SimNetworkManager manager)
        {
            manager.spawnPrefabs.AddRange(SpawnableRoots);
            SpawnableRoots.Clear();
        }

        // The editor's validation of the vehicle prefabs of the database (their roots, models and rearview pivots):
        // every descriptor validates itself, and those that fail are logged. Returns how many failed.
        public static int ValidateDescriptors(GameObject databasePrefab)
        {
            var pieces = databasePrefab.GetComponent<VehiclePiecesCollection>();
            var prefabs = pieces.MotorVehicles.SelectMany(m => new[] { m.rootPrefab, m.model3DPrefab, m.rearviewPivotsPrefab })
                .Concat(pieces.Trailers.SelectMany(t => new[] { t.rootPrefab, t.model3DPrefab }))
                .Where(prefab => prefab != null).Distinct();
            var validations = prefabs.SelectMany(prefab => prefab.GetComponentsInChildren<IValidation>(true)).ToList();
            var failed = 0;
            foreach (var validation in validations)
            {
                var info = validation.Validate();
                if (!info.IsValid)
                {
                    failed++;
                    Debug.LogWarning($"{LogTag} {info.GameObject.name} ({validation.GetType().Name}): {info.Message.TrimEnd()}");
                }
            }
            Debug.Log($"{LogTag} {validations.Count} descriptors validated, {failed} failed");
            return failed;
        }

        private static Light[] Lights(VehicleLightsDescriptor descriptor, string name)
        {
            return new[] { "Left", "Right" }.Select(side =>
            {
                var light = UnityHost.BuildAsset(() => new GameObject(name + side)).AddComponent<Light>();
                light.transform.SetParent(descriptor.transform, false);
                light.enabled = false;
                return light;
            }).ToArray();
        }
    }
}
