// What the Unity player does for TellaDor before its first frame: Application.dataPath points at the data
// folder shipped in the repo, and the project's scenes and prefabs (Unity assets, not in the sources) are
// built here in code: the ProjectContext prefab with the global installers, the prefabs and Resources that
// those installers name (each one an empty GameObject with the component the installer binds), and the
// starting scene (its SceneContext with StartingSceneInstaller, and ProductConfigurator).
using System;
using System.IO;
using System.Reflection;
using HutongGames.PlayMaker;
using Rewired;
using TellaDor.Services;
using TellaDor.Services.Audio;
using TellaDor.Services.Locutions;
using TellaDor.Services.ProductService;
using TellaDor.Services.Registry;
using UnityEngine;
using UnityEngine.SceneManagement;
using VehicleDatabase.DataModel;
using Zenject;

namespace TellaDor.Host
{
    public static class TellaDorHost
    {
        public const string StartingScene = "StartingScene";

        private static bool behindLicenceChecks;

        // The data folder shipped in the repo: <repo>/data, found upwards from the working folder or the program.
        public static string FindDataFolder()
        {
            foreach (var start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
            {
                for (var folder = new DirectoryInfo(start); folder != null; folder = folder.Parent)
                {
                    var data = Path.Combine(folder.FullName, "data");
                    if (Directory.Exists(Path.Combine(data, "configuration")))
                    {
                        return data;
                    }
                }
            }
            throw new DirectoryNotFoundException("data/configuration not found above " + Directory.GetCurrentDirectory());
        }

        // Sets up the engine as the player does and loads the starting scene (it is built on the next frame).
        // Behind the licence checks (only a caller in code, such as a test, asks for it) the product's FSM starts
        // in the first state after them.
        public static void Start(string dataPath, bool behindLicenceChecks = false)
        {
            TellaDorHost.behindLicenceChecks = behindLicenceChecks;
            UnityHost.DataPath = dataPath;
            Application.productName = "TellaDor";
            // The project's Script Execution Order: a vehicle's consciousness updates what its radar found before its
            // brake assistant reads it.
            UnityHost.SetExecutionOrder(typeof(global::Perception.ConsciousnessController), -100);

            UnityHost.AddResource(ProjectContext.ProjectContextResourcePath, BuildProjectContextPrefab());
            AddPrefabResource<PseudoSimescarGUIService>("ObrirexCarGUIManager");
            AddPrefabResource<PseudoSimescarGUIService>("TMGUIManager");
            UnityHost.AddResource("NetworkManager", SimulatorNetwork.ManagerPrefab());
            AddPrefabResource<NetworkMessageService>("NetworkMessages");
            AddPrefabResource<RegistryService>("RegistryService");
            AddPrefabResource<GlobalLocutionService>("GlobalLocutionService");
            AddPrefabResource<TMRuntimeDialog>("TMRuntimeDialog");
            AddPrefabResource<GlobalSceneryService>("SceneryService");
            UnityHost.AddResource("TrackedDevicesRoot", UnityHost.CreatePrefab("TrackedDevicesRoot"));
            UnityHost.AddResource("Default", DefaultScreensConfiguration());
            SessionPopups.Define();
            Hud.Define();
            HudMenus.Define();
            HudMenuPages.Define();
            HudFreePractice.Define();
            HudTeachingPlan.Define();
            HudResults.Define();
            DefineInput();

            UnityHost.AddScene(StartingScene, BuildStartingScene);
            SimulationScene.Define();
            InstructorStation.Define();
            SceneServices.Define();
            ReplayObjects.Define();
            PerceptionCullingTools.Define();
            SceneManager.sceneLoaded += AddProductFsm;
            SceneManager.LoadScene(StartingScene);
        }

        private static GameObject BuildProjectContextPrefab()
        {
            var prefab = UnityHost.CreatePrefab("ProjectContext");
            var context = prefab.AddComponent<ProjectContext>();

            var global = prefab.AddComponent<GlobalInstaller>();
            global.JaltalorTimeManager = Prefab<SMKTimeManager>("JALTALORTimeManager").GetComponent<SMKTimeManager>();
            global.LocalizationDataSetting = ScriptableObject.CreateInstance<LocalizationDataSetting>();

            var services = prefab.AddComponent<GlobalServicesInstaller>();
            services.coroutineService = Prefab<CoroutineService>("CoroutineService");
            services.productService = Prefab<ProductService>("ProductService");
            services.assetBundleService = Prefab<AssetBundleService>("AssetBundleService");
            services.globalAudioService = Prefab<GlobalAudioService>("GlobalAudioService");
            services.globalCameraService = Prefab<GlobalCameraService>("GlobalCameraService");
            services.vehicleDatabaseService = VehicleDatabasePrefab();

            var priority = prefab.AddComponent<GlobalPriorityInstaller>();

            var input = prefab.AddComponent<GlobalInputInstaller>();
            var inputSystem = Prefab<RewiredInputSystem>("InputSystem");
            inputSystem.AddComponent<InputMapSystem>();
            SetSerializedField(input, "inputSystem", inputSystem);
            services.inputSystem = inputSystem;

            var output = prefab.AddComponent<GlobalOutputInstaller>();
            SetSerializedField(output, "outputSystem", Prefab<OutputService>("OutputSystem"));

            context.Installers.AddRange(new MonoInstaller[] { global, services, priority, input, output });
            return prefab;
        }

        // The vehicle database asset (DataModelManager and the vehicles' pieces) holds the product's vehicles; the
        // vehicle assets are not in the sources: UserVehicles builds the product's truck.
        private static GameObject VehicleDatabasePrefab()
        {
            var prefab = Prefab<VehicleDatabaseService>("VehicleDatabaseService");
            var service = prefab.GetComponent<VehicleDatabaseService>();
            SetSerializedField(service, "dataModelManager", prefab.AddComponent<DataModelManager>());
            SetSerializedField(service, "piecesCollection", prefab.AddComponent<VehicleFactory.VehiclePiecesCollection>());
            UserVehicles.AddRigidTruck(prefab);
            Vehicles.AddTractorTrailer(prefab);
            Vehicles.AddPickup(prefab);
            SceneEnvironment.AddSnowPlow(prefab);
            ExerciseChecks.AddVehicleParts(prefab);
            LogSim.AddForklift(prefab);
            Traffic.AddAgxTraffic(prefab);
            Machinery.AddMachines(prefab);
            ProductFsms.AddCityBus(prefab);
            TwoWheelers.AddMotorcycle(prefab);
            Hud.AddDashboards(prefab);
            UserVehicles.AddPieces(prefab);
            VehicleVisuals.ValidateDescriptors(prefab);
            return prefab;
        }

        // The product's screens (a ScreensConfiguration asset, "Default" when the product names none): one main
        // screen on the first display.
        private static ScreensConfiguration DefaultScreensConfiguration()
        {
            var screens = ScriptableObject.CreateInstance<ScreensConfiguration>();
            screens.name = "Default";
            screens.screens.Add(new ScreenConfiguration { displayIndex = 0, name = "Main", screenPosition = ScreenConfiguration.ScreenPosition.Main });
            return screens;
        }

        // What the Rewired Input Manager asset holds: the player that Product_Input_PlayerName names and the
        // project's actions (RewiredActions); the driving controls are axes, the rest buttons.
        private static void DefineInput()
        {
            ReInput.Reset();
            ReInput.AddPlayer(0, "Default");
            var axes = new[] { "Brake", "Throttle", "Clutch", "Wheel" };
            ReInput.AddActions(typeof(RewiredActions), name => Array.IndexOf(axes, name) >= 0 ? InputActionType.Axis : InputActionType.Button);
        }

        private static void BuildStartingScene()
        {
            var contextObject = new GameObject("SceneContext");
            var installer = contextObject.AddComponent<StartingSceneInstaller>();
            contextObject.AddComponent<SceneContext>().Installers.Add(installer);

            new GameObject("ProductConfigurator").AddComponent<ProductConfigurator>();
            PerceptionCullingTools.StartingScene();
        }

        // The product's simulator FSM is a PlayMaker asset that the sources don't hold: ProductFsms builds it under
        // the prefab name that the configuration gives, once the project context has read it (the starting scene's
        // load made the project context). Without a product model (an unknown Configuration_ProductModel) there is
        // no FSM to build: logged, as the player logs a missing prefab; the project's code goes on as it does.
        private static void AddProductFsm(Scene scene, LoadSceneMode mode)
        {
            SceneManager.sceneLoaded -= AddProductFsm;
            var configuration = JALTALORMonoInstaller.Configuration;
            if (configuration == null || configuration.ProductModel == null)
            {
                Debug.LogError("TellaDor host: no product model, no product FSM");
                return;
            }
            Debug.Log("TellaDor host: product " + configuration.ProductModel.ProductKey + ", mode " + JALTALORMonoInstaller.SimMode.Mode);
            var prefabName = configuration.ProductModel.ProductSimulatorFsmPrefabName;
            prefabName = string.IsNullOrEmpty(prefabName) ? configuration.GetStrValue("Configuration_DefaultInitialFSM") : prefabName;
            UnityHost.AddResource(prefabName, JALTALORMonoInstaller.SimMode.IsTrainingManagerMode()
                ? ProductFsms.TrainingManagerFsmPrefab(prefabName, behindLicenceChecks)
                : JALTALORMonoInstaller.SimMode.IsInstructorMode()
                ? ProductFsms.InstructorFsmPrefab(prefabName, behindLicenceChecks)
                : ProductFsms.ProductFsmPrefab(prefabName, behindLicenceChecks));
            // The exercise's FSM, under the name the product gives (a product that names none has none).
            try
            {
                var exercisePrefabName = configuration.ProductModel.FreeExercisePrefabName;
                UnityHost.AddResource(exercisePrefabName, ProductFsms.ExerciseFsmPrefab(exercisePrefabName));
                if (configuration.ProductModel.ProductRoot != LogSim.Product && configuration.ProductModel.ProductRoot != Mining.Product)
                {
                    // The truck's sensors (LOGSIM's forklift and MS's machines are not trucks).
                    ProductFsms.AddSensorFsms(Resources.Load<GameObject>(exercisePrefabName));
                }
                ProductFsms.AddBusStopsFsm(configuration.ProductModel, Resources.Load<GameObject>(exercisePrefabName));
            }
            catch (System.Collections.Generic.KeyNotFoundException)
            {
            }
            ProductFsms.AddLoginFsm(configuration.ProductModel);
        }

        internal static GameObject Prefab<T>(string name) where T : Component
        {
            var prefab = UnityHost.CreatePrefab(name);
            prefab.AddComponent<T>();
            return prefab;
        }

        internal static void AddPrefabResource<T>(string path) where T : Component
        {
            UnityHost.AddResource(path, Prefab<T>(path));
        }

        // What Unity's serializer does for a private [SerializeField] set in the scene (declared by the type or a base).
        internal static void SetSerializedField(object target, string field, object value)
        {
            for (var type = target.GetType(); type != null; type = type.BaseType)
            {
                var info = type.GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly);
                if (info != null)
                {
                    info.SetValue(target, value);
                    return;
                }
            }
            throw new MissingFieldException(target.GetType().Name, field);
        }
    }
}
