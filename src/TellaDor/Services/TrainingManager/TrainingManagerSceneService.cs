using System;
using System.Collections.Generic;
using System.IO;
using MojoSharp;
using MojoSharp.IO;
using MojoSharp.SmartObjects;
using TrainingManager;
using UnityEngine;
using Zenject;

namespace TellaDor.Services.TrainingManager
{
    /// <summary>
    /// The Training Manager exercise running in the simulation scene: its Mojo context and smart objects, its
    /// triggers and pallets, the objectives declared from its goals, the report variables the scripts set, its audio
    /// resources, and the steps that run with the scene (BaseTrainingManagerStep). A scene that runs no Training
    /// Manager exercise leaves it idle.
    /// </summary>
    public class TrainingManagerSceneService : MonoBehaviour, ITrainingManagerSceneService
    {
        private const string ROOT_FOLDER = "TrainingManager";

        [SerializeField] private TrainingManagerScenePrefabs prefabs = new TrainingManagerScenePrefabs();

        [Inject] private IContextService context;
        [InjectOptional] private List<BaseTrainingManagerStep> steps = new List<BaseTrainingManagerStep>();

        private readonly Dictionary<string, Objective> objectives = new Dictionary<string, Objective>();
        private readonly Dictionary<string, string> reportVariables = new Dictionary<string, string>();
        private readonly Dictionary<string, AudioClip> audioClips = new Dictionary<string, AudioClip>();

        private readonly string logTag = typeof(TrainingManagerSceneService).Name;

        private bool running;
        private string playingAudioClip;
        private AudioSource audioSource;

        public string ServiceName { get { return GetType().ToString(); } }
        public bool IsServiceReady { get; private set; }

        public event ServiceReady OnServiceReady;
        public event ServiceInitializationFailed OnServiceFailed;
        public event Action OnExerciseEnded;

        public SmartUserVehicle SmartUserVehicle { get; private set; }
        public SmartExercise SmartExercise { get; private set; }
        public TrainingManagerScenePrefabs Prefabs { get { return prefabs; } }

        public MojoManager MojoManager { get; private set; }

        /// <summary> Triggers of the exercise, by name </summary>
        public Dictionary<string, TMTrigger> SceneTMTriggers { get; } = new Dictionary<string, TMTrigger>();

        /// <summary> Pallets of the exercise in the scene, by name (the steps that create them add them) </summary>
        public Dictionary<string, GameObject> SceneTMPallets { get; } = new Dictionary<string, GameObject>();

        public void InitializeInScene(IExerciseConfiguration exerciseConfiguration)
        {
            TmExercise exercise = ObjectUtil.IsNotNull(exerciseConfiguration) ? exerciseConfiguration.TrainingManagerExercise : null;
            if (context.GetVariableValue<bool>("ExerciseType") && ObjectUtil.IsNotNull(exercise))
            {
                StartExercise(exerciseConfiguration, exercise);
            }

            IsServiceReady = true;
            if (ObjectUtil.IsNotNull(OnServiceReady))
            {
                OnServiceReady(this);
            }
        }

        private void StartExercise(IExerciseConfiguration exerciseConfiguration, TmExercise exercise)
        {
            MojoManager = GetComponentInChildren<MojoManager>();
            if (ObjectUtil.IsNull(MojoManager))
            {
                MojoManager = gameObject.AddComponent<MojoManager>();
            }
            SmartExercise = gameObject.AddComponent<SmartExercise>();
            SmartUserVehicle = gameObject.AddComponent<SmartUserVehicle>();
            AddSmartObject(SmartExercise);
            AddSmartObject(SmartUserVehicle);

            foreach (TMTrigger trigger in exercise.Triggers)
            {
                if (trigger.Enabled)
                {
                    SceneTMTriggers[trigger.Name] = trigger;
                }
            }
            foreach (TMGoal goal in exercise.Goals)
            {
                DeclareObjective(goal);
            }
            foreach (BaseTrainingManagerStep step in steps)
            {
                step.InitializeInScene(exerciseConfiguration);
            }
            if (Directory.Exists(AudioPathRoot()))
            {
                foreach (string file in Directory.GetFiles(AudioPathRoot()))
                {
                    LoadAudioClip(Path.GetFileNameWithoutExtension(file), file);
                }
            }
            foreach (TMScript script in exercise.RuntimeScripts)
            {
                MojoManager.RunScript(script.FileName, FileIO.ReadScript(script.Folder, script.FileName));
            }

            running = true;
            Debug.Log(logTag + " Training Manager exercise started");
        }

        private void Update()
        {
            if (!running)
            {
                return;
            }
            foreach (BaseTrainingManagerStep step in steps)
            {
                step.Update();
            }
        }

        public void FinalizeInScene()
        {
            if (running)
            {
                foreach (BaseTrainingManagerStep step in steps)
                {
                    step.FinalizeInScene();
                }
                MojoManager.StopScripts();
            }
            running = false;
            SceneTMTriggers.Clear();
            SceneTMPallets.Clear();
            Reboot();
            IsServiceReady = false;
        }

        public void OnExerciseEndInScene()
        {
            StopAudioClip();
        }

        public void EndExercise()
        {
            Debug.Log(logTag + " Training Manager exercise ended");
            StopAudioClip();
            if (ObjectUtil.IsNotNull(OnExerciseEnded))
            {
                OnExerciseEnded();
            }
        }

        public void Reboot()
        {
            objectives.Clear();
            reportVariables.Clear();
            StopAudioClip();
        }

        public void AddSmartObject(SmartObject smartGo)
        {
            MojoManager.Context.AddSmartObject(smartGo);
        }

        #region Objectives and report

        public void DeclareObjective(TMGoal goal)
        {
            objectives[goal.Alias] = new Objective(goal);
        }

        public Objective GetObjective(TMGoal goal)
        {
            Objective objective;
            return objectives.TryGetValue(goal.Alias, out objective) ? objective : null;
        }

        public void SetReportVariable(string key, string value)
        {
            reportVariables[key] = value;
        }

        public string GetReportVariable(string key)
        {
            string value;
            return reportVariables.TryGetValue(key, out value) ? value : null;
        }

        public Dictionary<string, string> GetReportVariables()
        {
            return new Dictionary<string, string>(reportVariables);
        }

        public void RemoveReportVariable(string key)
        {
            reportVariables.Remove(key);
        }

        #endregion

        #region Exercise folders

        /// <summary> Folder of the exercise's own files: TrainingManager/&lt;file name of the exercise, without its extension&gt; </summary>
        public string GetExerciseFolder()
        {
            string path = context.GetVariableValue<string>("TMFilePath");
            return Path.Combine(ROOT_FOLDER, Path.GetFileNameWithoutExtension(path ?? string.Empty));
        }

        public string VideoPathRoot()
        {
            return Path.Combine(GetExerciseFolder(), "Video");
        }

        public string GifPathRoot()
        {
            return Path.Combine(GetExerciseFolder(), "Gif");
        }

        public string AudioPathRoot()
        {
            return Path.Combine(GetExerciseFolder(), "Audio");
        }

        #endregion

        #region Audio

        /// <summary> Loads the audio file at path as the clip id (the exercise's Audio folder holds its clips) </summary>
        public void LoadAudioClip(string id, string path)
        {
            if (string.IsNullOrEmpty(id))
            {
                return;
            }
            WWW www = new WWW("file://" + Path.GetFullPath(path));
            while (!www.isDone)
            {
            }
            if (!string.IsNullOrEmpty(www.error))
            {
                Debug.LogError(logTag + " Audio clip [" + id + "] not loaded: " + www.error);
                return;
            }
            AudioClip clip = www.GetAudioClip(false);
            clip.name = id;
            audioClips[id] = clip;
        }

        /// <summary> Plays the audio clip loaded under id on the service's audio source </summary>
        public void PlayAudioClip(string id)
        {
            if (!audioClips.ContainsKey(id))
            {
                Debug.LogError(logTag + " Audio clip [" + id + "] not loaded");
                return;
            }
            audioSource = GetComponent<AudioSource>();
            if (ObjectUtil.IsNull(audioSource))
            {
                audioSource = gameObject.AddComponent<AudioSource>();
            }
            audioSource.clip = audioClips[id];
            audioSource.Play();
            playingAudioClip = id;
            Debug.Log(logTag + " Playing audio clip [" + id + "]");
        }

        public void StopAudioClip()
        {
            if (ObjectUtil.IsNotNull(playingAudioClip))
            {
                audioSource.Stop();
                Debug.Log(logTag + " Audio clip [" + playingAudioClip + "] stopped");
            }
            playingAudioClip = null;
        }

        #endregion
    }
}
