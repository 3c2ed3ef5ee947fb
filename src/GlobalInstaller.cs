/*
 * Sets up the global container when the program starts. It closes the main windows of running
 * BabelCalibration processes and creates the Configuration. From the product root it derives the
 * simulator mode, stores it in the static SimMode, and then uses that mode to load the HUD
 * descriptor map. Unless the single-instance setting is "0", it records the running process names
 * and sets the flag that marks another simulator instance as running. It then binds localization,
 * GUI, factories, networking, remote files, registry, signals, training manager and locution
 * services, and starts VR setup as a coroutine. Configuration, SimMode and the instance flag are
 * state that later installers read.
 */
using TellaDor;
using TellaDor.Configuration;
using TellaDor.ZMS;
using SMKcerberusSRA;
using TellaDor.Exceptions;
using TellaDor.SimulatorModes;
using TellaDor.Services;
using TellaDor.Services.Locutions;
using TellaDor.Services.Registry;
using TellaDor.Services.RemoteFile;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using TellaDor.HUD;
using TellaDor.Services.TrainingManager;
using UnityEngine;
using System.Diagnostics;
using System.Linq;
using UnityEngine.XR;
using TellaDor.Services.Replay;
using Zenject;
using Application = UnityEngine.Application;
using Debug = UnityEngine.Debug;
using TellaDor.Factories;

public class GlobalInstaller : JALTALORMonoInstaller
{
    /// <summary>
    /// Descriptor key to handler name, filled by ParseDescriptorToComponentHandler from the common
    /// entries plus the entries for the current mode.
    /// </summary>
    private Dictionary<string, string> DescriptorToComponent;
    /// <summary>
    /// HUD element parameters in the order the loaded dictionary enumerates them.
    /// </summary>
    private List<Param> TypeHudPrefabMap;
    public SMKTimeManager JaltalorTimeManager;
    public LocalizationDataSetting LocalizationDataSetting;

    public override void InstallBindings()
    {
        InitializeLog();

        // CloseMainWindow only asks each process's main window to close; it neither waits for the
        // process nor kills it.
        var babelCalibrationProcesses = Process.GetProcessesByName("BabelCalibration");
        if (babelCalibrationProcesses.Length != 0)
        {
            foreach (var babelCalibrationProcess in babelCalibrationProcesses)
            {
                babelCalibrationProcess.CloseMainWindow();
            }
        }
        
        // Transient, so each injection gets a new ExerciseConfiguration.
        Container.Bind<IExerciseConfiguration>().To<ExerciseConfiguration>().AsTransient();

        // The configuration must be initialized and stored before GetCurrentMode runs, because
        // that method reads ProductModel from it.
        var configuration = new Configuration(); 
        configuration.Initialize();
        Configuration = configuration;
        Container.BindInstance(Configuration);
        // The writable interface is visible only to IConfigurationSettingsWritter implementers;
        // everything else receives the plain Configuration.
        Container.BindInstance(Configuration as IConfigurationWritable).WhenInjectedInto<IConfigurationSettingsWritter>();

        var simulatorModes = new SimulatorModes();
        simulatorModes.Mode = GetCurrentMode();
        // SimMode must be set before the two parse calls below, because
        // ParseDescriptorToComponentHandler chooses its entries by this mode.
        JALTALORMonoInstaller.SimMode = simulatorModes;
        Container.BindInstance<ISimulatorModes>(simulatorModes);
        
        ParseDescriptorToComponentHandler(Application.dataPath + "/configuration/hud/Resources/DescriptorsToHandler.xml");
        ParseTypeHudElement(Application.dataPath + "/configuration/hud/Resources/DefaultParameters.xml");

        // Defaults to "1", so a missing key, which surfaces as a JALTALORException, still runs the
        // instance check; only the value "0" skips it.
        var allowMultipleInstances = "1";
        try
        {
        allowMultipleInstances = Configuration.GetStrValue("Configuration_ForceSingleInstance");
        }
        catch(JALTALORException)
        { }

        if(!allowMultipleInstances.Equals("0"))
        {
            var processes = System.Diagnostics.Process.GetProcesses();
            var processArray = new System.Collections.ArrayList();
            foreach(var pr in processes)
            {
                // Reading ProcessName can throw for a process that has exited or cannot be
                // queried; such processes are left out of the list.
                try
                {
                    processArray.Add(pr.ProcessName);
                }
                catch
                { }
            }

            // Stored in Configuration so CheckNumInstancesByProject can match external executable
            // names against it.
            Configuration.validProcesses = (processArray.ToArray(typeof(string)))
                                as string[];

            CheckNumInstancesByProject();
        }

        // StartCoroutine runs InitVR up to its first yield during installation; the rest of it
        // finishes on a later frame.
        StartCoroutine(InitVR());

        Container.BindAllInterfaces<LocalizationService>().To<LocalizationService>().AsSingle();
        Container.BindInstance(LocalizationDataSetting).WhenInjectedInto<LocalizationService>();
        Container.Bind<IEventHUB>().To<EventHUB>().AsSingle();

        Container.Bind<IStudent>().To<BaseStudent>().AsSingle();
        Container.Bind<IInstructor>().To<BaseInstructor>().AsSingle();

        if (JALTALORMonoInstaller.SimMode.IsTrainingManagerMode())
        {
            // The GUI service comes from a different prefab resource in Training Manager mode; any
            // other mode uses the other one.
            Container.BindAllInterfaces<PseudoSimescarGUIService>().To<PseudoSimescarGUIService>().FromPrefabResource("TMGUIManager").AsSingle();
        }
        else
        {
            Container.BindAllInterfaces<PseudoSimescarGUIService>().To<PseudoSimescarGUIService>().FromPrefabResource("ObrirexCarGUIManager").AsSingle();
        }

        Container.BindInstance(DescriptorToComponent).WithId("descriptorsToComponents");
        // The HUD element list is visible only to IGUIService implementers; the descriptor map is
        // available to any consumer that asks for its id.
        Container.BindInstance(TypeHudPrefabMap).WithId("typeHudElements")
            .WhenInjectedInto<IGUIService>();

        Container.Bind<IPOFactory>().To<POFactory>().AsSingle();
        Container.Bind<IDisposable>().To<POFactory>().AsSingle();
        Container.Bind<ProductFsmFactory>().AsSingle();
        // NonLazy creates the time manager from its prefab when the container is built, even if
        // nothing injects it.
        Container.Bind<SMKTimeManager>().FromPrefab(JaltalorTimeManager).AsSingle().NonLazy();

        InstallNet();
        InstallRemoteFile();
        InstallRegistry();
        InstallSignals();

        Container.Bind<GlobalOrchestratorFromList>().AsSingle();

        InstallTrainingManager();
        InstallLocutions();
    }

    static Mode GetCurrentMode()
    {
        // The checks run in order. For example, "tm" matches the first check (case-insensitive)
        // and gives TrainingManager. "SimPI" contains "PI" and gives Instructor. "sim-pi" fails
        // both, because Contains is case-sensitive, and gives Simulation.
        if(Configuration.ProductModel.ProductRoot.Equals("TM", StringComparison.OrdinalIgnoreCase))
        {
            return Mode.TrainingManager;
        }

        if(Configuration.ProductModel.ProductRoot.Contains("PI"))
        {
            return Mode.Instructor;
        }

        return Mode.Simulation;
    }

    private void InstallTrainingManager()
    {
        if (JALTALORMonoInstaller.SimMode.IsTrainingManagerMode())
        {
            // Training Manager mode binds the editor service and dialog prefabs and returns; every
            // other mode binds the runtime service under two contracts instead.
            Container.BindAllInterfacesAndSelf<TrainingManagerEditorGlobalService>().To<TrainingManagerEditorGlobalService>().AsSingle();
            Container.Bind<TMRuntimeDialog>().To<TMRuntimeDialog>().FromPrefabResource("TMRuntimeDialog").AsSingle();
            Container.Bind<TrainingManager.UI.TMDialogManager>().To<TrainingManager.UI.TMDialogManager>().FromPrefabResource("TMDialogManager").AsSingle();
            return;
        }
        Container.Bind<IGlobalService>().To<TrainingManagerGlobalService>().AsSingle();
        Container.Bind<ITrainingManagerGlobalService>().To<TrainingManagerGlobalService>().AsSingle();
    }
    private void InstallLocutions()
    {
        Container.Bind<IGlobalService>().To<GlobalLocutionService>()
            .FromPrefabResource("GlobalLocutionService").AsSingle();

        Container.Bind<IGlobalLocutionService>().To<GlobalLocutionService>()
            .FromPrefabResource("GlobalLocutionService").AsSingle();
    }

    private void InstallSignals()
    {
        Container.BindSignal<ExitGUIControlSignal>();
        Container.BindSignal<ErrorGUIControlSignal>();

        // The replay signals are declared only for a PI product model; the other signals are
        // declared for every product.
        if (Configuration.ProductModel.IsPI)
        {
            Container.BindSignal<PauseReplaySignal>();
            Container.BindSignal<PlayReplaySignal>();
        }

        Container.BindSignal<StartSpawnSignal>();
        Container.BindSignal<EndSpawnSignal>();
        Container.BindSignal<VehicleEnterInZone>();
    }

    private void InstallNet()
    {
        Container.BindAllInterfaces<SimNetworkManager>().To<SimNetworkManager>()
            .FromPrefabResource("NetworkManager").AsSingle();

        Container.BindAllInterfaces<NetworkMessageService>().To<NetworkMessageService>()
            .FromPrefabResource("NetworkMessages").AsSingle();
    }

    private void InstallRemoteFile()
    {
        Container.Bind<ReplayFileManager>().To<ReplayFileManager>().AsSingle();
        // NonLazy creates RemoteFileManager as soon as the container is built.
        Container.Bind<RemoteFileManager>().To<RemoteFileManager>().AsSingle().NonLazy();

        Container.BindAllInterfaces<RemoteFileService>().To<RemoteFileService>().AsSingle();
    }

    private void InstallRegistry()
    {
        Container.Bind<IGlobalService>().To<RegistryService>().FromPrefabResource("RegistryService").AsSingle();
        Container.Bind<IRegistryService>().To<RegistryService>().FromPrefabResource("RegistryService").AsSingle();
    }

    private void InitializeLog()
    {
        var className = typeof(GlobalInstaller).ToString();
        Debug.Log(string.Format("{0} ---- Starting Simulator at {1:yyyy/MM/dd hh:mm:ss}", className, DateTime.Now));
        Debug.Log(className + " Initializing Installer ");
    }

    protected void ParseDescriptorToComponentHandler(string file)
    {
        DescriptorsToHandler descriptorsToComponents =
            XMLUtils.ParseMessageFromEncryptedFile<DescriptorsToHandler>(file);

        DescriptorToComponent = new Dictionary<string, string>();
        // Dictionary.Add throws on a repeated key, so the same key in Common and in the mode's
        // list stops the installation.
        foreach (BaseParam bp in descriptorsToComponents.Common)
        {
            DescriptorToComponent.Add(bp.key, bp.value);
        }

        // Simulation mode adds only the Simulation entries and returns.
        if (JALTALORMonoInstaller.SimMode.IsSimulationMode())
        {
            foreach (BaseParam bp in descriptorsToComponents.Simulation)
            {
                DescriptorToComponent.Add(bp.key, bp.value);
            }
            return;
        }

        // Instructor and Replay modes share the Pi entries; Training Manager mode keeps only the
        // Common entries.
        if(JALTALORMonoInstaller.SimMode.IsInstructorMode() ||
            JALTALORMonoInstaller.SimMode.IsReplayMode())
        {
            foreach (BaseParam bp in descriptorsToComponents.Pi)
            {
                DescriptorToComponent.Add(bp.key, bp.value);
            }
        }

    }

    protected void ParseTypeHudElement(string file)
    {
        Dictionary<string, Param> listParam = ParamUtils.LoadParamFile(file, "map");
        TypeHudPrefabMap = listParam.Values.ToList();
    }

    private void CheckNumInstancesByProject()
    {

        // The current process counts itself, so a count above one means another process with the
        // same product name is running.
        if (Process.GetProcessesByName(Application.productName).Length > 1)
        {
            Configuration.IsOtherSimulatorInstanceRunning = true;
            return;
        }

        Configuration.IsOtherSimulatorInstanceRunning = false;
        // Names are matched exactly against the list captured in InstallBindings; the first match
        // sets the flag.
        foreach (string name in ConfigurationExternalExecutables.EXECUTABLE_NAMES)
        {
            if (Configuration.validProcesses.Contains(name))
            {
                Configuration.IsOtherSimulatorInstanceRunning = true;
                return;
            }

        }
    }
    private IEnumerator InitVR()
    {
        // With VR off, XR is disabled and the coroutine ends at once.
        if (!UsesVR())
        {
            XRSettings.enabled = false;
            yield break;
        }

        XRSettings.LoadDeviceByName(GetVRDevice());
        // Unity loads the device at the start of the next frame, so XR is enabled only after one
        // yield.
        yield return null;
        XRSettings.enabled = true;

        SetVRResolution();
        // Quality level 0 when an XR device is present and 1 when none is found.
        QualitySettings.SetQualityLevel(UnityEngine.XR.XRDevice.isPresent ? 0 : 1, true);
    }

    private bool UsesVR()
    {
        var usesVr = false;
        try
        {
            // Any nonzero value turns VR on; a missing or unreadable key gives false.
            usesVr = Configuration.GetIntValue("Configuration_Uses_VR") != 0;
        }
        catch (Exception)
        {
            usesVr = false;
        }

        return usesVr;
    }

    private string GetVRDevice()
    {
        var deviceName = "OpenVR";
        try
        {
            // Any failure while reading the device name falls back to "OpenVR".
            deviceName = Configuration.GetStrValue("Configuration_VR_Device");
        }
        catch (Exception)
        {
            deviceName = "OpenVR";
        }

        return deviceName;
    }

    private void SetVRResolution()
    {
        var resolution = Screen.currentResolution;
        // If either axis fails to read, both are reset to the current screen resolution. For
        // example, X reads 2160 and Y throws, so neither configured value is used.
        try
        {
            resolution.width = Configuration.GetIntValue("Configuration_VR_Resolution_X");
            resolution.height = Configuration.GetIntValue("Configuration_VR_Resolution_Y");
        }
        catch (Exception)
        {
            resolution = Screen.currentResolution;
        }

        Screen.SetResolution(resolution.width, resolution.height, Screen.fullScreen);
    }
}
