/*
 * Plays a recorded session back inside a scene. InitializeInScene removes existing
 * replay-registered objects and starts CacheReplayFile, which reads the file header, clones each
 * recorded object from the registry and builds a ReplayPlayerController for it, keyed by instance
 * ID; FinishInitialization then sets the physics step to the recorded step and reports ready. From
 * then on FixedUpdate advances currentTime while playing and pushes the derived index to every
 * controller, while pause, play and seek go through the IsPlaying setter and GoToIndex.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Zenject;
using System.IO;
using TellaDor.Services.Registry;

namespace TellaDor.Services.Replay
{
    public class ReplaySceneService : MonoService, ISceneReplayService
    {
        [Inject]
        private DiContainer container;
        [Inject]
        private IOrchestrator orchestrator;
        [Inject]
        private IGameObjectCreationService gameObjectCreationService;
        [Inject]
        private ReplayFileManager replayFile;
        [Inject]
        private IRegistryService registryService;

        [InjectOptional]
        private PlayReplaySignal _playReplaySignal;

        [InjectOptional]
        private PauseReplaySignal _pauseReplaySignal;

        /// <summary>
        /// Keyed by the instance ID recorded with each object; GetReplayObjectById looks objects up
        /// here, and a duplicate ID in the file makes Add throw while caching.
        /// </summary>
        private Dictionary<int, ReplayPlayerController> replayControllers = new Dictionary<int, ReplayPlayerController>();

        private readonly string logTag = "ReplayService";

        private int currentIndex;
        /// <summary>
        /// Any value under 10 is stored as 10, so seeks that assign this property never land on the
        /// first ten frames; GoToIndex(int), StartReplay(int) and OnOrchestratorLoaded bypass it.
        /// </summary>
        public int CurrentReplayIndex
        {
            get { return currentIndex; }
            private set
            {
                currentIndex = value < 10 ? 10 : value;
            }
        }

        public SessionInfo CurrentReplayHeader
        {
            get { return replayFile.Session; }
        }

        public override event ServiceReady OnServiceReady;
        public override event ServiceInitializationFailed OnServiceFailed;
        public event ReplayProgress OnReplayProgress;
        public event System.Action OnReplayPause;
        public event System.Action OnReplayPlay;

        public float ReplayStep { get; private set; }

        private float currentTime;
        public float CurrentReplayTime
        {
            get { return currentTime; }
        }
        /// <summary>
        /// Total duration in seconds; for example ReplayStep 0.02 and LastReplayIndex 1000 give 20.
        /// </summary>
        public float LastReplayTime
        {
            get { return ReplayStep * LastReplayIndex; }
        }
        public int LastReplayIndex { get; private set; }

        private bool isPlaying;

        /// <summary>
        /// Every assignment, even of the same value, runs SetPause and so fires the pause or play
        /// events and signals again.
        /// </summary>
        public bool IsPlaying
        {
            get { return isPlaying; }
            private set
            {
                isPlaying = value;
                SetPause();
            }
        }

        private List<GameObject> _graphicVehicles;
        public List<GameObject> GraphicVehicles
        {
            get
            {
                return _graphicVehicles;
            }
            set
            {
                _graphicVehicles = value;
                if (ObjectUtil.IsNotNull(OnGraphicVehicleReplay))
                    OnGraphicVehicleReplay();
            }
        }

        public event System.Action OnGraphicVehicleReplay;

        public void InitializeInScene(IExerciseConfiguration exerciseConfiguration)
        {
            if (CheckInstance())
            {
                if (OnServiceFailed != null) OnServiceFailed(this, ServiceErrorCodeFactory.ServiceType.Traffic, MonoServiceFailErrorCode.MultipleInstance, string.Format("Service {0} has been instanced twice", ServiceName));
                return;
            }

            // The file must already be open, because CacheReplayFile reads straight from its
            // reader.
            if (!replayFile.IsOpen)
            {
                if (ObjectUtil.IsNotNull(OnServiceFailed))
                    OnServiceFailed(this, ServiceErrorCodeFactory.ServiceType.Scenei, MonoServiceFailErrorCode.BinaryReaderNull, "binary_reader_null");
                return;
            }

            // Scene objects registered for replay are destroyed immediately, so they are gone
            // before the clones are created; objects whose name contains Service are kept.
            DeleteSceneReplayObjects();
            StartCoroutine(CacheReplayFile());
            // When the orchestrator finishes loading, playback jumps to index 5 so every clone is
            // posed once.
            orchestrator.OnLoadComplete += OnOrchestratorLoaded;
        }

        private void DeleteSceneReplayObjects()
        {
            RegistrableIdentity[] rids = FindObjectsOfType<RegistrableIdentity>();

            for (int i = 0; i < rids.Length; i++)
            {
                if (!rids[i].name.Contains("Service") && rids[i].IsRegistredOnType(RegistryType.Replay))
                    DestroyImmediate(rids[i].gameObject, false);
            }

            rids = null;
        }

        public void OnExerciseEndInScene()
        {
        }

        /// <summary>
        /// After this the controller map and the file are gone, so no other method of the service
        /// should be used.
        /// </summary>
        public void FinalizeInScene()
        {
            foreach(ReplayPlayerController controller in replayControllers.Values)
            {
                controller.Destroy();
            }
            replayControllers.Clear();
            replayControllers = null;

            replayFile.CloseFile();
            orchestrator.OnLoadComplete -= OnOrchestratorLoaded;
        }

        /// <summary>
        /// Unpauses first, then shows the index directly without updating currentTime or
        /// CurrentReplayIndex, so FixedUpdate continues from the previous time.
        /// </summary>
        public void StartReplay(int index)
        {
            IsPlaying = true;
            GoToIndex(index);
        }

        /// <summary>
        /// Derives the index from a 0..1 fraction and resyncs currentTime with it; for example 0.5
        /// of 1000 frames gives index 500 and, with step 0.02, time 10.0, while 0.005 gives 5,
        /// which is stored as 10, giving time 0.2.
        /// </summary>
        public void StartReplay(float normalizedTime)
        {
            CurrentReplayIndex = Mathf.FloorToInt(LastReplayIndex * normalizedTime);
            currentTime = CurrentReplayIndex * ReplayStep;
            StartReplay(CurrentReplayIndex);
        }

        public void SendReplayPause()
        {
            if (ObjectUtil.IsNotNull(OnReplayPause))
                OnReplayPause();

            if (ObjectUtil.IsNotNull(_pauseReplaySignal))
                _pauseReplaySignal.Fire();
        }

        public void SendReplayPlay()
        {
            if (ObjectUtil.IsNotNull(OnReplayPlay))
                OnReplayPlay();

            if (ObjectUtil.IsNotNull(_playReplaySignal))
                _playReplaySignal.Fire();
        }


        public void PauseReplay()
        {
            IsPlaying = false;
        }

        /// <summary>
        /// Stopping only pauses: the current time and index stay where they are.
        /// </summary>
        public void StopReplay()
        {
            IsPlaying = false;
        }

        private void SetPause()
        {
            if (!IsPlaying)
            {
                foreach (ReplayPlayerController controller in replayControllers.Values)
                    controller.Pause();

                SendReplayPause();
            }
            else
            {
                foreach (ReplayPlayerController controller in replayControllers.Values)
                    controller.Unpause();

                SendReplayPlay();
            }
        }
        /// <summary>
        /// Maps a 0..1 fraction onto seconds and then to an index, raised to at least 10 by the
        /// property; currentTime is left unchanged.
        /// </summary>
        public void GoToIndex(float timeNormalized)
        {
            CurrentReplayIndex = RealTimeToIndex(MathUtils.Scale(timeNormalized, 0f, 1f, 0f, LastReplayTime));
            GoToIndex(CurrentReplayIndex);
        }

        private void GoToIndex(int index)
        {
            foreach (ReplayPlayerController controller in replayControllers.Values)
                controller.Play(index);
        }

        public IEnumerator CacheReplayFile()
        {
            Debug.Log(logTag + " Caching Replay File");

            int pauseIndex = 0;

            // Layout: float step, int last index, then for each object a string GUID, an int
            // instance ID and its recorder sections, until the string @EF.
            BinaryReader reader = replayFile.Reader;

            ReplayStep = reader.ReadSingle();
            LastReplayIndex = reader.ReadInt32();

            string replayID = reader.ReadString();

            while (ObjectUtil.IsNotNull(replayID) && replayID != "@EF")
            {
                GameObject gameObject = registryService.GetGameObjectByGUID(replayID, RegistryType.Replay);
                int instanceID = reader.ReadInt32();

                // A GUID missing from the registry stops caching here, so FinishInitialization
                // never runs and OnServiceReady never fires.
                if(ObjectUtil.IsNull(gameObject))
                {
                    Debug.LogError(logTag + string.Format(" GameObject with replayID [{0}] not found", replayID));
                    yield break;
                }

                GameObject clone = gameObjectCreationService.Create(gameObject);
                clone.GetComponent<RegistrableIdentity>().InstanceID = instanceID;

                replayControllers.Add(instanceID, new ReplayPlayerController(clone, container, reader, LastReplayIndex));

                // Yields a frame after every tenth object, so large replays load over several
                // frames.
                if (MathUtils.IsMultipleOf(++pauseIndex, 10))
                    yield return null;

                replayID = reader.ReadString();
            }

            yield return null;
            FinishInitialization();

        }

        private void FinishInitialization()
        {
            foreach(ReplayPlayerController controller in replayControllers.Values)
            {
                controller.FinishInitialization();
            }

            // Each FixedUpdate then advances playback by one recorded step.
            Time.fixedDeltaTime = ReplayStep;

            IsServiceReady = true;

            if (OnServiceReady != null)
                OnServiceReady(this);
        }

        private void OnOrchestratorLoaded()
        {
            GoToIndex(5);
        }

        /// <summary>
        /// Throws KeyNotFoundException for an ID that was not in the replay file.
        /// </summary>
        public GameObject GetReplayObjectById(int id)
        {
            return replayControllers[id].ReplayGo;
        }

        public T FindReplayObjectOfType<T>() where T : UnityEngine.Object
        {
            return FindObjectOfType<T>();
        } 

        /// <summary>
        /// Position of currentTime within the current step, from the start of this frame to the
        /// start of the next, mapped onto 0..1.
        /// </summary>
        public float GetPercentageFromCurrentIndex()
        {
            float prevFrame = CurrentReplayIndex * ReplayStep;
            float nextFrame = prevFrame + ReplayStep;

            return MathUtils.Scale(currentTime, prevFrame, nextFrame, 0, 1);
        }

        public int TimeToIndex(float time)
        {
            return RealTimeToIndex(time);
        }

        /// <summary>
        /// The int cast truncates, so a time partway through a step maps to that step's index.
        /// </summary>
        private int RealTimeToIndex(float time)
        {
            return (int)MathUtils.Scale(time, 0, LastReplayTime, 0, LastReplayIndex);
        }

        public float GetRealTimeCurrentPositionSlider(float timeNormalized)
        {
            return MathUtils.Scale(timeNormalized, 0, 1, 0, LastReplayTime);
        }

        private void FixedUpdate()
        {
            if (!IsServiceReady || !IsPlaying)
                return;
            
            currentTime += Time.fixedDeltaTime;
            CurrentReplayIndex = RealTimeToIndex(currentTime);

            // Reaching LastReplayIndex pauses playback without playing that last index.
            if (CurrentReplayIndex >= LastReplayIndex)
            {
                IsPlaying = false;
                return;
            }


            GoToIndex(CurrentReplayIndex);
        }
    }
}
