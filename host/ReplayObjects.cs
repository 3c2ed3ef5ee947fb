// What the project's assets hold for a replay of the free practice's truck, built in code as the host builds the
// other assets. A prefab that a replay records and plays back carries a RegistrableIdentity registered for the replay
// under its GUID and stands in Resources, where the registry service finds it at the start
// (Resources.LoadAll<RegistrableIdentity>), so that a replay spawns its copy by GUID: the truck's graphic model (its
// mesh descriptor makes it the replay's graphic vehicle), the interior of its physics vehicle (the descriptors of its
// rearview mirrors) and its rearview pivots. The truck has one mirror, the left one: its pivot (RearviewDescriptor),
// the mirror camera that each pivot gets (RearviewCameras, with Enviro's effects), the mirror's render texture and
// the rearview configurations (Resources "RearviewsConfigurations"). The truck's lights: a lights descriptor in the
// model with a headlight and a brake light (a replay object), and the lights controller that the scene binds. The
// truck's wipers (their animator in its interior) and the wiper manager that the scene binds. The
// machines' graphic models and lights, the dumper's and the excavator's animated parts. The recorder of the scene's
// services.
using TellaDor.Services.Registry;
using UnityEngine;

namespace TellaDor.Host
{
    public static class ReplayObjects
    {
        private const string LeftRearview = "RearviewLeft";
        private const string LeftConfiguration = "Left";
        public const string ServiceRecorder = "Replay/ServiceRecorder";

        // Makes the prefab a replay object under the GUID and puts it in Resources under the path.
        public static void Register(GameObject prefab, string guid, string path)
        {
            var identity = prefab.AddComponent<RegistrableIdentity>();
            identity.GUID = guid;
            identity.Types.Add(RegistryType.Replay);
            UnityHost.AddResource(path, prefab);
        }

        // The truck's graphic model: its main mesh, its lights, and a replay object.
        public static void RigidTruckModel(GameObject model)
        {
            model.AddComponent<VehicleMeshDescriptor>().mainSkinnedMesh = model.AddComponent<SkinnedMeshRenderer>();
            var lights = UnityHost.BuildAsset(() => new GameObject("Lights")).AddComponent<VehicleLightsDescriptor>();
            lights.transform.SetParent(model.transform, false);
            Register(model, "5d0c3f1e8a7b4c2d9e6f0a1b2c3d4e5f", "Vehicles/RigidTruckModel3D");
            Lights(lights, "9b0c1d2e3f4a4b5c8d6e7f8a9b0c1d2e", "Vehicles/RigidTruckLights");
        }

        // The interior of the truck's physics vehicle (a replay object, a prefab nested in its root): its mirrors'
        // render texture and meshes, its wipers' animator (with its "Wipers" layer).
        public static void RigidTruckInterior(GameObject root)
        {
            var interior = UnityHost.CreatePrefab("RigidTruckInterior");
            interior.transform.SetParent(root.transform, false);
            interior.AddComponent<VehicleRearviewsDescriptor>().rearviews.Add(new RenderTexture(512, 256, 24) { name = LeftRearview });
            interior.AddComponent<SelectionRearviewsDescriptor>();
            var wipers = interior.AddComponent<Animator>();
            wipers.AddLayer("Wipers");
            interior.AddComponent<WiperDescriptor>().WiperAnimator = wipers;
            Register(interior, "8e1f2a3b4c5d4e6f8a9b0c1d2e3f4a5b", "Vehicles/RigidTruckInterior");
        }

        // The truck's rearview pivots (a replay object): the left mirror's.
        public static GameObject RigidTruckRearviewPivots()
        {
            var pivots = UnityHost.CreatePrefab("RigidTruckRearviewPivots");
            var left = UnityHost.BuildAsset(() => new GameObject(LeftRearview)).AddComponent<RearviewDescriptor>();
            left.transform.SetParent(pivots.transform, false);
            left.transform.localPosition = new Vector3(-1.2f, 2.1f, 2.4f);
            TellaDorHost.SetSerializedField(left, "idConfig", LeftConfiguration);
            left.targetRenderTexture = new RenderTexture(512, 256, 24) { name = LeftRearview };
            Register(pivots, "2c3d4e5f6a7b4c8d9e0f1a2b3c4d5e6f", "Vehicles/RigidTruckRearviewPivots");
            return pivots;
        }

        // The camera of a mirror (a prefab that the scene binds for RearviewCameras), and the configurations of the
        // mirrors in Resources.
        public static GameObject RearviewCamera()
        {
            var camera = UnityHost.CreatePrefab("RearviewCamera");
            camera.AddComponent<Camera>();
            camera.AddComponent<EnviroPostProcessing>();
            camera.AddComponent<RearviewCameras>();

            var configurations = ScriptableObject.CreateInstance<RearviewConfiguration>();
            var left = new RearviewConfiguration.Sets();
            TellaDorHost.SetSerializedField(left, "_configurationId", LeftConfiguration);
            TellaDorHost.SetSerializedField(left, "_FOV", 30);
            TellaDorHost.SetSerializedField(left, "_near", 0.3f);
            TellaDorHost.SetSerializedField(left, "_far", 500f);
            TellaDorHost.SetSerializedField(left, "_cullDistances", new LogicCameraLayerCullDistances { cullDistances = new float[32] });
            configurations.SetsRearviews.Add(left);
            UnityHost.AddResource("RearviewsConfigurations", configurations);
            return camera;
        }

        // The object that RecordService spawns to record the scene's services (a replay object, in Resources from the
        // start for the registry): the environment, the mirrors, the traffic lights and bus stops, the snowplow's surface.
        public static void Define()
        {
            var recorder = UnityHost.CreatePrefab("ServiceRecorder");
            recorder.AddComponent<TellaDor.Services.Replay.ReplayServicesDescriptor>();
            Register(recorder, "0d1e2f3a4b5c4d6e9f7a8b9c0d1e2f3a", ServiceRecorder);
        }

        // The lights of a graphic model (a replay object of their own, which the replay hangs from its copy of the
        // model): a dipped beam headlight and a brake light.
        public static void Lights(VehicleLightsDescriptor lights, string guid, string path)
        {
            lights.beamLights = new[] { lights.gameObject.AddComponent<Light>() };
            lights.brakeLights = new[] { UnityHost.BuildAsset(() => new GameObject("BrakeLight")).AddComponent<Light>() };
            lights.brakeLights[0].transform.SetParent(lights.transform, false);
            Register(lights.gameObject, guid, path);
        }

        // The graphic model of a machine (a replay object, as the truck's): its GUID is made from its name.
        public static void MachineModel(GameObject model)
        {
            var guid = new System.Guid(System.Security.Cryptography.MD5.HashData(System.Text.Encoding.ASCII.GetBytes(model.name))).ToString("N");
            Register(model, guid, "Vehicles/" + model.name);
            Lights(model.GetComponentInChildren<VehicleLightsDescriptor>(true), guid.Substring(16) + guid.Substring(0, 16), "Vehicles/" + model.name + "Lights");
        }

        // The animated parts of a machine (a replay object nested in its physics vehicle, recorded and played back by
        // their own recorder and player): the dumper's dump body, the excavator's arm.
        public static void MachineParts(Component descriptor, string guid)
        {
            Register(descriptor.gameObject, guid, "Vehicles/" + descriptor.name);
        }

        // A bus passenger's model (a replay object, its GUID made from its name, as a machine's): its animator and the
        // controller that its logic, its recorder and its player drive, and its descriptor (which the recorders look for
        // as soon as it is created), in Resources under its path.
        public static void PassengerModel(GameObject model, string path)
        {
            model.AddComponent<Animator>();
            model.AddComponent<TellaDor.Services.Passengers.PassengerAnimationController>();
            model.AddComponent<TellaDor.Services.Passengers.PassengerDescriptor>();
            Register(model, new System.Guid(System.Security.Cryptography.MD5.HashData(System.Text.Encoding.ASCII.GetBytes(model.name))).ToString("N"), path);
        }

        // The wiper manager of the user vehicle (a prefab that the scene binds for IVehicleWiperManager).
        public static GameObject VehicleWiperManager()
        {
            return TellaDorHost.Prefab<TellaDor.Vehicles.VehicleWiperManager>("VehicleWiperManager");
        }

        // The lights controller of the user vehicle (a prefab that the scene binds for IVehicleLightsController).
        public static GameObject VehicleLightsController()
        {
            return TellaDorHost.Prefab<VehicleLightsController>("VehicleLightsController");
        }
    }
}
