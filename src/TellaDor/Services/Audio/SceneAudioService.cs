using System.Collections.Generic;
using TellaDor.Services.Audio.Managers;
using UnityEngine;

namespace TellaDor.Services.Audio
{
    /// <summary>
    /// Scene audio service: the audio managers of the scene register themselves in it (BaseAudioManager.Start).
    /// It initializes them with the exercise (a manager that registers later is initialized then) and finishes
    /// them when the scene is finalized.
    /// </summary>
    public class SceneAudioService : ISceneAudioService
    {
        private readonly List<ISceneAudioManager> managers = new List<ISceneAudioManager>();

        private readonly string logTag = typeof(SceneAudioService).Name;

        public string ServiceName { get { return GetType().ToString(); } }
        public bool IsServiceReady { get; private set; }

        public event ServiceReady OnServiceReady;
        public event ServiceInitializationFailed OnServiceFailed;

        public void RegisterManager(BaseAudioManager manager)
        {
            if (managers.Contains(manager))
            {
                return;
            }
            managers.Add(manager);
            if (IsServiceReady)
            {
                manager.Init();
            }
        }

        public void InitializeInScene(IExerciseConfiguration exerciseConfiguration)
        {
            foreach (ISceneAudioManager manager in managers)
            {
                manager.Init();
            }
            Debug.Log(logTag + " " + managers.Count + " audio managers");

            IsServiceReady = true;
            if (ObjectUtil.IsNotNull(OnServiceReady))
            {
                OnServiceReady(this);
            }
        }

        public void FinalizeInScene()
        {
            foreach (ISceneAudioManager manager in managers)
            {
                manager.Finish();
            }
            managers.Clear();
            IsServiceReady = false;
        }

        public void OnExerciseEndInScene()
        {
        }
    }
}
