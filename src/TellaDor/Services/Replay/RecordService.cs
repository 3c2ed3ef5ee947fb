/*
 * Records the scene during an exercise into a binary replay file and compresses that file when
 * recording stops. Objects to record arrive by three routes: scene objects registered for replay,
 * picked up once the network second-step plugin initializes; objects reported by the spawner; and
 * the remote vehicle, once its graphic object and lights exist. Each of these becomes a
 * ReplayRecordController. InitializeInScene opens the file and writes the version, header,
 * exercise configuration and fixed delta time. In simulation mode the orchestrator's load
 * completion starts recording, and from then on every FixedUpdate advances the frame index and
 * asks each controller to record that frame. StopRecord appends the frame count, each controller's
 * data and the end marker, then compresses the file.
 */
using System.IO;
using System.Collections.Generic;
using TellaDor.Context;
using TellaDor.Exceptions;
using TellaDor.Services;
using TellaDor.SimulatorModes;
using TellaDor.Services.Orchestrator;
using UnityEngine;
using Zenject;
using System.Collections;
using TellaDor.Services.Orchestrator.Plugins;
using TellaDor.Services.Registry;
using VehicleDynamics;
using static TellaDor.Services.Replay.GameObjectUtils;

namespace TellaDor.Services.Replay
{
    public class RecordService : MonoService, IRecordService
    {
        /// <summary>
        /// Stores the injected services and hooks the events that feed objects into recording.
        /// OnLoadComplete is hooked only in simulation mode, so in other modes nothing here starts
        /// recording.
        /// </summary>
        [Inject]
        private void SubscribeToSpawner(INetInitializeSecondStepPlugin netSecondStep, IGameObjectCreationService spawner,
                IContextService context, IOrchestrator orchestrator, ISimulatorModes simMode, DiContainer container, IErrorHandler errorHandler,
                IVehicleService vehicleService)
        {
            this.spawner = spawner;
            this.context = context;
            this.container = container;
            this.orchestrator = orchestrator;
            this.errorHandler = errorHandler;
            scenePlugin = netSecondStep;
            this.vehicleService = vehicleService;

            netSecondStep.OnPluginInitialized += OnNetGosUp;

            spawner.OnReplayGameObjectSpawn += OnReplayGameObjectSpawn;
            vehicleService.OnRemoteVehicle += OnRemoteVehicle;

            if (simMode.IsSimulationMode())
            {
                orchestrator.OnLoadComplete += OnLoadComplete;
            }
        }

        void OnRemoteVehicle()
        {
            // The handle is kept so FinalizeInScene can stop the polling if the vehicle never
            // becomes complete.
            PIVehicleCoroutine = StartCoroutine(Co_RegisterPI());
        }

        IEnumerator<WaitForSeconds> Co_RegisterPI()
        {
            // Polls once a second until the remote vehicle, its graphic object and a lights
            // descriptor under it all exist. The checks short-circuit, so a missing vehicle is
            // never dereferenced further.
            while (vehicleService.RemoteMotorVehicle.IsNull() || vehicleService.RemoteMotorVehicle.GraphicVehicle.IsNull() || vehicleService.RemoteMotorVehicle.GraphicVehicle.GetComponentInChildren<VehicleLightsDescriptor>().IsNull())
            {
                yield return new WaitForSeconds(1);
            }
            // Both the graphic vehicle and the lights descriptor's object get a controller flagged
            // true, while spawned objects are added with false.
            AddController(vehicleService.RemoteMotorVehicle.GraphicVehicle, true);
            AddController(vehicleService.RemoteMotorVehicle.GraphicVehicle.GetComponentInChildren<VehicleLightsDescriptor>().gameObject, true);
        }

        void OnNetGosUp(IOrchestratorPlugin plugin)
        {
            // Unsubscribes first so the scene scan runs only once, even if the plugin reports
            // initialization again.
            scenePlugin.OnPluginInitialized -= OnNetGosUp;
            LoadSceneReplayObjects();
        }

        void OnLoadComplete()
        {
            // A one-shot handler: recording starts on the first load completion only.
            orchestrator.OnLoadComplete -= OnLoadComplete;
            StartRecord();
        }

        #region IService implementation

        public override event ServiceReady OnServiceReady;
        public override event ServiceInitializationFailed OnServiceFailed;
        public override string ServiceName { get { return GetType().ToString(); } }

        #endregion

        #region ISceneService implementation
        public void InitializeInScene(IExerciseConfiguration exerciseConfiguration)
        {
            // When CheckInstance returns true, the method raises the failure event and returns,
            // leaving the file unopened and the service not ready.
            if (CheckInstance())
            {
                if (OnServiceFailed != null)
                {
                    OnServiceFailed(this, ServiceError.SCENE_ALREADY_INITIALIZED, ServiceSeverity.CONFIGURATION_ERROR,
                            string.Format("Service {0} has been instanced twice", ServiceName));
                }
                return;
            }

            // The writer must exist before WriteInitialData writes the head of the file.
            OpenReplayFile();
            WriteInitialData(exerciseConfiguration);
            spawner.Create(serviceRecorder);

            IsServiceReady = true;
            if (OnServiceReady.IsNotNull())
            {
                OnServiceReady(this);
            }
        }

        public void OnExerciseEndInScene()
        {
            // Only clears the ready flag; recording goes on until StopRecord runs.
            IsServiceReady = false;
        }

        public void FinalizeInScene()
        {
            // StopRecord runs before the controllers list is cleared, because writing the file
            // iterates every controller.
            if (isRecording)
            {
                StopRecord();
            }

            if (PIVehicleCoroutine.IsNotNull())
            {
                StopCoroutine(PIVehicleCoroutine);
            }

            if (vehicleService != null)
            {
                vehicleService.OnRemoteVehicle -= OnRemoteVehicle;
            }
            spawner.OnReplayGameObjectSpawn -= OnReplayGameObjectSpawn;
            
            controllers.Clear();
            controllers = null;
        }

        /// <summary>
        /// Holds -1 before the first recorded FixedUpdate, then the index of the last frame
        /// recorded.
        /// </summary>
        public int CurrentIndex { get { return recordIndex; } }

        #endregion

        const string logTag = "RecorderService";

        public GameObject serviceRecorder;

        private IGameObjectCreationService spawner;
        private DiContainer container;
        private IContextService context;
        private IOrchestrator orchestrator;
        private INetInitializeSecondStepPlugin scenePlugin;
        private IVehicleService vehicleService;

        private bool isRecording;
        private int recordIndex = -1;
        // The file opened at the exercise's start: the session's id may come later (the session's begin).
        private string replayFile;
        private BinaryWriter writer;
        private FileStream replayFileStream;
        private IErrorHandler errorHandler;
        private Coroutine PIVehicleCoroutine;

        private List<ReplayRecordController> controllers = new List<ReplayRecordController>();

        public void StartRecord()
        {
            // Starting at -1 makes the first FixedUpdate record frame 0.
            recordIndex = -1;
            isRecording = true;
        }

        public void StopRecord()
        {
            if (!isRecording)
                return;

            // Frame data is appended only now, after the head written at initialization: first the
            // final index, then each controller's data, then the end marker.
            WriteFile();

            isRecording = false;
            // The writer is closed before compressing, so the raw file is complete on disk when
            // the encoder reads it.
            writer.Flush();
            writer.Close();

            SaveReplayFile(replayFile);
        }

        public void SaveReplayFile(string path)
        {
            // Any earlier compressed file with the same name is deleted before encoding.
            string outputFile = BuildFileNameZipped();

            if (File.Exists(outputFile))
            {
                File.Delete(outputFile);
            }

            int status = lzma.LzmaUtilEncode(path, outputFile);

            // A status other than 1 counts as failure, and the raw .smkr file is then left in
            // place.
            if (status != 1)
            {
                Debug.LogError($"RecorderService Error creating zip file [{outputFile}] from file [{path}]");
                return;
            }

            File.Delete(path);
        }

        void FixedUpdate()
        {
            if (!isRecording)
                return;

            // The index is advanced before recording, so frames are numbered 0, 1, 2 from
            // StartRecord, one per physics step.
            recordIndex++;
            foreach (ReplayRecordController controller in controllers)
            {
                controller.Record(recordIndex);
            }
        }

        void LoadSceneReplayObjects()
        {
            // Picks up objects registered for replay that do not yet have a ReplayBaseRecorder
            // component and sends them down the same path as spawned objects.
            RegistrableIdentity[] register = FindObjectsOfType<RegistrableIdentity>();

            foreach (RegistrableIdentity replay in register)
            {
                if (replay.IsRegistredOnType(RegistryType.Replay) && replay.GetComponent<ReplayBaseRecorder>() == null)
                {
                    OnReplayGameObjectSpawn(replay.gameObject);
                }
            }
        }

        void OnReplayGameObjectSpawn(GameObject go)
        {
            // Objects that fail IsReplayObject are logged and not recorded.
            if (!IsReplayObject(go))
            {
                Debug.LogError(logTag + $" GameObject [{go.name}] doesn't contains a ReplayIdentity component. This game object cannot be recorder");
                return;
            }

            AddController(go, false);
        }

        void AddController(GameObject go, bool PI)
        {
            // Each object gets its own controller, built with the DI container; the flag is true
            // only for the remote vehicle's objects.
            controllers.Add(new ReplayRecordController(go, container, PI));
        }

        void OpenReplayFile()
        {
            // The name depends on the SessionID variable at the moment the file is opened, and an
            // existing file of that name is replaced.
            string file = replayFile = BuildFileName();

            if (File.Exists(file))
            {
                File.Delete(file);
            }

            replayFileStream = new FileStream(file, FileMode.Create);
            // Strings are written with length prefixes; ReplayFileManager reads the head back in
            // the same order.
            writer = new BinaryWriter(replayFileStream, System.Text.Encoding.ASCII);
        }

        void WriteInitialData(IExerciseConfiguration exercise)
        {
            WriteVersion();
            WriteHeader();
            WriteExerciseConfiguration(exercise);
            WriteDeltaTime();
        }

        void WriteVersion()
        {
            // This is the first field of the file, and ReplayFileManager.ReadVersion reads it back
            // as an Int32.
            writer.Write((int)ReplayVersion.v0);
        }

        void WriteDeltaTime()
        {
            // Written last in the head, after the exercise configuration; the file manager's head
            // readers stop just before this value.
            writer.Write(Time.fixedDeltaTime);
        }

        void WriteExerciseConfiguration(IExerciseConfiguration exerciseConfiguration)
        {
            IExerciseTemplate template = exerciseConfiguration.ExerciseTemplate;

            // BinaryWriter rejects null strings, so empty strings stand in for a missing id, title
            // or description. The reader reads the same four strings in this order.
            writer.Write(template.Id);
            writer.Write(string.IsNullOrEmpty(exerciseConfiguration.Id) ? string.Empty : exerciseConfiguration.Id);
            writer.Write(string.IsNullOrEmpty(exerciseConfiguration.Title) ? string.Empty : exerciseConfiguration.Title);
            writer.Write(string.IsNullOrEmpty(exerciseConfiguration.Description) ? string.Empty : exerciseConfiguration.Description);

            Dictionary<string, string> exercisePar = context.OriginalExerciseParameteres;
            // The count is written as a short to match the reader's ReadInt16, and the key/value
            // string pairs follow it.
            writer.Write((short)exercisePar.Keys.Count);

            foreach (var param in exercisePar.Keys)
            {
                string value = exercisePar[param];
                writer.Write(param);
                writer.Write(value);
            }
        }

        void WriteHeader()
        {
            // -3 signals that a session header follows; ReadSessionInfo rewinds when the marker is
            // missing.
            writer.Write(-3);
            // Five strings follow the marker, matching the five ReadString calls in
            // ReadSessionInfo. SCENARIO and VEHICLE_TYPE must be present in the parameters, or the
            // indexer throws.
            writer.Write(System.DateTime.Now.ToString("dd/MM/yyyy"));
            writer.Write(System.DateTime.Now.ToString("HH:mm"));
            writer.Write(context.CurrentStudent.Name);
            writer.Write(context.OriginalExerciseParameteres["SCENARIO"]);
            writer.Write(context.OriginalExerciseParameteres["VEHICLE_TYPE"]);
        }

        void WriteFile()
        {
            writer.Write(recordIndex);
            foreach (ReplayRecordController controller in controllers)
            {
                controller.ToFile(writer, true);
            }
            // The same value as ReplayCompatibility.EndOfFile.
            writer.Write("@EF");
        }

        string BuildFileName()
        {
            return BuildFileNameNoExtension().AddExtension("smkr");
        }

        string BuildFileNameZipped()
        {
            return BuildFileNameNoExtension().AddExtension("smkrz");
        }

        string BuildFileNameNoExtension()
        {
            // The raw and compressed names come from the same base, so they differ only in
            // extension.
            return "Temp/replay_" + context.GetVariableValue<string>("SessionID");
        }
    }
}
