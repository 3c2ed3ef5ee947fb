// What the project's assets hold for the scene services, built in code as the host builds the other assets:
// - cameras: the camera behaviours of the simulator's and the instructor post's camera settings (the driving, external
//   and scene pivots put the camera on the pivot, a traffic pivot is followed from behind), the camera pivots of the
//   truck's 3D model (the driver's seat, two external cameras) and of Testland (two scene cameras), and the driver's
//   view effects of the environment cameras (UserBehavior: the alcohol and tiredness presets);
// - mirrors: the truck's right mirror beside the left one of its replay objects (ReplayObjects): its pivot, render
//   texture and configuration (a secondary mirror), the mirrors' meshes (the unlit shader whose state the mirror
//   breakdowns switch) and selection meshes (shown while the driver adjusts that mirror), and each mirror camera's frame
//   rate subscriber; the frame rate setting's update intervals;
// - telemetry and output: the truck's telemetry that its Babel board takes, its HUD data, and its force feedback and
//   platform feedback (ForcefeedbackHardwareConnection);
// - the minimap's relocation: the layer its clicks find, and in Cityland the ground under the road and the lanes'
//   middle points.
using System.Collections.Generic;
using System.Linq;
using TellaDor.Services.AWSCamera;
using TellaDor.Services.FrameRateService;
using TellaDor.Services.Telemetry;
using UnityEngine;
using VehicleDatabase.DataModel;

namespace TellaDor.Host
{
    public static class SceneServices
    {
        private const string LeftRearview = "RearviewLeft";
        private const string RightRearview = "RearviewRight";
        private const string RightConfiguration = "Right";
        private const string UnlitShader = "CustomShaders/DefaultUnlit";
        private const int DefaultLayer = 0;

        // The instructor post's camera settings (a Resource of InstructorStation) take the same camera behaviours.
        public static void Define()
        {
            Cameras(Resources.Load<VehicleCameraSettings>(InstructorStation.CameraSettings));
        }

        // The camera behaviours of the product's camera settings, one for each pivot type that has pivots.
        public static void Cameras(VehicleCameraSettings settings)
        {
            settings.BehaviourData.Add(Behaviour<ParentBehaviourData>("Driving", PIVOT_TYPE.DRIVING, BEHAVIOUR_TARGET.VEHICLE));
            settings.BehaviourData.Add(Behaviour<ParentBehaviourData>("External", PIVOT_TYPE.EXTERNAL, BEHAVIOUR_TARGET.PIVOT_GAMEOBJECT));
            settings.BehaviourData.Add(Behaviour<ParentBehaviourData>("Scene", PIVOT_TYPE.SCENE, BEHAVIOUR_TARGET.PIVOT_GAMEOBJECT));
            settings.BehaviourData.Add(Behaviour<SmoothFollowCameraBehaviourData>("Traffic", PIVOT_TYPE.TRAFFIC, BEHAVIOUR_TARGET.PIVOT_GAMEOBJECT));
        }

        // The driver's view effects of the environment cameras (UserBehavior and its presets): the alcohol levels shift the
        // colours more as they rise, the tiredness levels close the eyes more.
        public static void DriverViewEffects(GameObject environmentCameraTemplate)
        {
            var effects = environmentCameraTemplate.AddComponent<UserBehavior>();
            effects.m_Mat = new Material(Shader.Find("CustomShaders/UserBehavior")) { name = "UserBehavior" };
            effects.BreathalyerNoneLevel = ViewPreset(0f, 0.5f);
            effects.BreathalyerLowLevel = ViewPreset(0.01f, 0.5f);
            effects.BreathalyerMediumLevel = ViewPreset(0.025f, 0.5f);
            effects.BreathalyerHighLevel = ViewPreset(0.05f, 0.5f);
            effects.TirednessNoneLevel = ViewPreset(0f, 0.5f);
            effects.TirednessMediumLevel = ViewPreset(0f, 0.35f);
            effects.TirednessHighLevel = ViewPreset(0f, 0.2f);
        }

        // The force feedback and motion platform feedback of a motor vehicle (its prefab's component): it drives the output
        // service from the vehicle's sensors.
        public static void Feedback(GameObject root)
        {
            root.AddComponent<TellaDor.Feedback.ForcefeedbackHardwareConnection>();
        }

        // The minimap's relocation of the user vehicle: its clicks find the scenery's ground (the Default layer).
        public static void MinimapRelocation(GameObject miniMapService)
        {
            miniMapService.GetComponent<MinimapUserVehicleRelocation>().layerMask = 1 << DefaultLayer;
        }

        // What Cityland's road network holds for the minimap: its lanes' middle points (those between the start and the
        // end), and the ground under the road (its asphalt), which the minimap's clicks find.
        public static void Cityland(TSMainManager network)
        {
            foreach (var lane in network.lanes)
            {
                lane.middlePoints = lane.points.Skip(1).Take(lane.points.Length - 2).Select(p => p.point).ToList();
            }
            InfractionObjects.Ground("Ground", new Vector3(175f, -0.5f, 0f), new Vector3(500f, 1f, 100f), InfractionObjects.Asphalt);
        }

        // The truck's telemetry that the Babel board takes (its speed, engine speed and gear) and its HUD data.
        public static void RigidTruckTelemetry(GameObject databasePrefab, UserVehicle user)
        {
            var userData = databasePrefab.GetComponent<DataModelManager>().userData;
            new VehicleDatabase.UserVehicleHelper(user, userData).TelemetryToBabel.idsToSend.AddRange(new[] { TelemetryId.Velocity.Id, TelemetryId.MotorRotation.Id, TelemetryId.GearShift.Id });
            UserVehicles.ObjectVariable(userData, user, "HudData", ScriptableObject.CreateInstance<HUDVehicleData>());
        }

        // The truck's camera pivots on its 3D model: the driver's seat, and the external cameras behind and on the right.
        public static void RigidTruckPivots(GameObject model)
        {
            AddPivot(model, "DrivingPivot", "Locution_CameraDriver", PIVOT_TYPE.DRIVING, new Vector3(-0.6f, 2.3f, 1.8f), 0f);
            AddPivot(model, "ExternalPivotRear", "Locution_CameraRear", PIVOT_TYPE.EXTERNAL, new Vector3(0f, 4f, -9f), 0f);
            AddPivot(model, "ExternalPivotRight", "Locution_CameraRight", PIVOT_TYPE.EXTERNAL, new Vector3(6f, 3f, 0f), -90f);
        }

        // Testland's scene cameras, over its spawn points.
        public static void SceneryPivots()
        {
            var cameras = new GameObject("SceneCameras");
            AddPivot(cameras, "ScenePivot1", "Locution_CameraScene1", PIVOT_TYPE.SCENE, new Vector3(100f, 15f, -60f), 45f, false);
            AddPivot(cameras, "ScenePivot2", "Locution_CameraScene2", PIVOT_TYPE.SCENE, new Vector3(100f, 15f, 70f), 135f, false);
        }

        // The right mirror of the truck beside its left one: its render texture and meshes in the physics vehicle's
        // interior, its pivot with the rearview pivots (the left one first), and the description of each.
        public static void RigidTruckRightRearview(GameObject root, GameObject pivots)
        {
            var interior = root.GetComponentInChildren<VehicleRearviewsDescriptor>(true);
            interior.rearviews.Add(new RenderTexture(512, 256, 24) { name = RightRearview });
            var selection = interior.GetComponent<SelectionRearviewsDescriptor>();
            foreach (var side in new[] { LeftRearview, RightRearview })
            {
                selection.rearviewsObjects.Add(Mesh(interior.gameObject, "Mesh" + side, new Material(Shader.Find(UnlitShader)) { name = side }));
                var selected = Mesh(interior.gameObject, "Selection_" + side, new Material(Shader.Find("Standard")));
                selected.gameObject.SetActive(false);
                selection.selectionRearviews.Add(selected);
            }

            var left = pivots.GetComponentInChildren<RearviewDescriptor>(true);
            TellaDorHost.SetSerializedField(left, "descriptionKey", "Locution_RearviewLeft");
            var right = UnityHost.BuildAsset(() => new GameObject(RightRearview)).AddComponent<RearviewDescriptor>();
            right.transform.SetParent(pivots.transform, false);
            right.transform.localPosition = new Vector3(1.2f, 2.1f, 2.4f);
            TellaDorHost.SetSerializedField(right, "idConfig", RightConfiguration);
            TellaDorHost.SetSerializedField(right, "idOrder", 1);
            TellaDorHost.SetSerializedField(right, "isRightRearview", true);
            TellaDorHost.SetSerializedField(right, "descriptionKey", "Locution_RearviewRight");
            right.targetRenderTexture = new RenderTexture(512, 256, 24) { name = RightRearview };
        }

        // The mirror camera's frame rate subscriber, and the right mirror's configuration: a secondary mirror, rendered
        // at the frame rate service's lower rates (the left one, primary, keeps its own); the update intervals of the frame rate setting.
        public static void Rearviews(GameObject rearviewCamera)
        {
            rearviewCamera.AddComponent<RearviewToFrameRateSubscriber>();
            var configurations = Resources.Load<RearviewConfiguration>("RearviewsConfigurations");
            var right = new RearviewConfiguration.Sets();
            TellaDorHost.SetSerializedField(right, "_configurationId", RightConfiguration);
            TellaDorHost.SetSerializedField(right, "_FOV", 30);
            TellaDorHost.SetSerializedField(right, "_near", 0.3f);
            TellaDorHost.SetSerializedField(right, "_far", 300f);
            TellaDorHost.SetSerializedField(right, "_renderPriority", Priority.MID_LOW);
            TellaDorHost.SetSerializedField(right, "_cullDistances", new LogicCameraLayerCullDistances { cullDistances = new float[32] });
            configurations.SetsRearviews.Add(right);
        }

        // The frame rate setting's update intervals (s) of the secondary cameras: each frame while the frame rate is
        // high, less often for the lower priorities as it falls.
        public static void FrameRate(GameObject frameRateService)
        {
            var setting = frameRateService.GetComponent<FrameRateService>().FrameRateSetting;
            setting.HighUpdateInterval = 0f;
            setting.MidHighUpdateInterval = 0.1f;
            setting.MidLowUpdateInterval = 0.25f;
            setting.LowUpdateInterval = 0.5f;
        }

        private static SkinnedMeshRenderer Mesh(GameObject parent, string name, Material material)
        {
            var mesh = UnityHost.BuildAsset(() => new GameObject(name)).AddComponent<SkinnedMeshRenderer>();
            mesh.transform.SetParent(parent.transform, false);
            mesh.sharedMaterials = new[] { material };
            return mesh;
        }

        private static UserBehaviorPreset ViewPreset(float rgbShift, float eyeClose)
        {
            var preset = ScriptableObject.CreateInstance<UserBehaviorPreset>();
            preset.m_RGBShiftFactor = rgbShift;
            preset.m_EyeClose = eyeClose;
            preset.m_SleepyEye = eyeClose < 0.5f;
            return preset;
        }

        private static T Behaviour<T>(string id, PIVOT_TYPE pivotType, BEHAVIOUR_TARGET target) where T : AbstractCameraBehaviourData
        {
            var behaviour = ScriptableObject.CreateInstance<T>();
            behaviour.ID = id;
            behaviour.PivotType = pivotType;
            behaviour.TargetType = target;
            return behaviour;
        }

        // A pivot under the parent (a prefab's pivots are assets, a scene's are scene objects).
        private static void AddPivot(GameObject parent, string name, string id, PIVOT_TYPE type, Vector3 position, float yaw, bool asset = true)
        {
            var pivot = (asset ? UnityHost.BuildAsset(() => new GameObject(name)) : new GameObject(name)).AddComponent<Pivot>();
            pivot.Id = id;
            pivot.Type = type;
            pivot.transform.SetParent(parent.transform, false);
            pivot.transform.localPosition = position;
            pivot.transform.localRotation = Quaternion.Euler(0f, yaw, 0f);
        }
    }
}
