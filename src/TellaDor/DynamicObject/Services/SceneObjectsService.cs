using System;
using Tellador.DynamicObject.AGX;
using TellaDor;
using TellaDor.Services;
using UnityEngine;
using Zenject;

namespace Tellador.DynamicObject.Services
{
    /// <summary>
    /// Scene service of the AGX objects of the scene: when the exercise starts, the static objects manager finds the
    /// scene's cones and the dynamic objects manager creates the objects that the scene's descriptors place (pallets,
    /// cones); the service is ready once both are, and fails if one fails. It creates dynamic objects on demand (the
    /// Training Manager's LogSim assets) and hears of the pallets unloaded; at the end the managers remove them.
    /// </summary>
    public class SceneObjectsService : ISceneObjectsService
    {
        private const string LogTag = "SceneObjectsService";

        [Inject] private AGXDynamicObjectsManager dynamicObjectsManager;

        private ISceneObjectsManager[] managers;
        private int managersReady;

        public string ServiceName => GetType().ToString();
        public bool IsServiceReady { get; private set; }

        public event ServiceReady OnServiceReady;
        public event ServiceInitializationFailed OnServiceFailed;

        public void InitializeInScene(IExerciseConfiguration exerciseConfiguration)
        {
            managers = new ISceneObjectsManager[] { new AGXStaticObjectsManager(), dynamicObjectsManager };
            managersReady = 0;
            foreach (ISceneObjectsManager manager in managers)
            {
                manager.InitializeScene(OnManagerReady, OnManagerFailed);
            }
        }

        public void FinalizeInScene()
        {
            foreach (ISceneObjectsManager manager in managers)
            {
                manager.DisposeScene();
            }
            IsServiceReady = false;
        }

        public void OnExerciseEndInScene()
        {
        }

        public void CreateDynamicObject(string prefabName, Vector3 position, Quaternion rotation, Action<GameObject> onCreated)
        {
            dynamicObjectsManager.CreateObject(prefabName, position, rotation, onCreated);
        }

        public void NotifyUnloadedPallet(PalletSet pallet)
        {
            Debug.Log(LogTag + " Pallet [" + pallet.name + "] unloaded: loaded in [" + pallet.LoadingArea + "], unloaded in [" + pallet.UnloadingArea + "]");
        }

        private void OnManagerReady()
        {
            if (++managersReady < managers.Length)
            {
                return;
            }
            IsServiceReady = true;
            if (ObjectUtil.IsNotNull(OnServiceReady))
            {
                OnServiceReady(this);
            }
        }

        private void OnManagerFailed(string reason)
        {
            if (ObjectUtil.IsNotNull(OnServiceFailed))
            {
                OnServiceFailed(this, ErrorCodes.GROUP_SPAWN, ErrorCodes.CODE_SPAWN_GAMEOBJECT_NOT_AVAILABLE, LogTag + " " + reason);
            }
        }
    }
}
