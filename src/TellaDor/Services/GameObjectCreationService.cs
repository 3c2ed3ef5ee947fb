/*
 * Instantiates scene objects through the injected container so their components get injected, and
 * caches entity prefabs loaded by name from the bundle service. GetEntity fills that cache
 * asynchronously, Create by name only reads it, and SafeCreate chains the two. NetCreate
 * instantiates and spawns on the host, while a client only registers the prefab so incoming spawns
 * can be built. Destroy likewise chooses between network and local destruction. The cache lives
 * until FinalizeInScene clears it.
 */
using System;
using System.Collections.Generic;
using TellaDor.Exceptions;
using TellaDor.Services.Registry;
using UnityEngine;
using UnityEngine.Networking;
using Zenject;
using Object = UnityEngine.Object;

namespace TellaDor.Services
{
    /// <summary>
    /// Creates the entities of the scene, injected with the scene's container: from a prefab, or from the name of
    /// an entity that the bundle service loads (and this service keeps). Net objects are spawned on the clients
    /// when this end is the host; on a client their prefabs are registered so that the host's spawns arrive.
    /// </summary>
    public class GameObjectCreationService : MonoBehaviour, IGameObjectCreationService
    {
        [Inject] private DiContainer container;
        [Inject] private IBundleService bundleService;
        [Inject] private INetworkService netService;
        [Inject] private IErrorHandler errorHandler;

        /// <summary>
        /// Prefabs already loaded, keyed by entity name. Only GetEntity's callback fills it, so
        /// Create by name fails for any entity whose load has not yet completed.
        /// </summary>
        private readonly Dictionary<string, GameObject> entities = new Dictionary<string, GameObject>();

        private readonly string logTag = typeof(GameObjectCreationService).Name;

        public string ServiceName { get { return GetType().ToString(); } }
        public bool IsServiceReady { get; private set; }

        public event ServiceReady OnServiceReady;
        public event ServiceInitializationFailed OnServiceFailed;

        public event Action<GameObject> OnGameObjectCreation;
        public event Action<GameObject> OnNetGameObjectCreation;
        public event Action<GameObject> OnReplayGameObjectSpawn;

        public void InitializeInScene(IExerciseConfiguration exerciseConfiguration)
        {
            IsServiceReady = true;
            if (ObjectUtil.IsNotNull(OnServiceReady))
            {
                OnServiceReady(this);
            }
        }

        public void FinalizeInScene()
        {
            entities.Clear();
            IsServiceReady = false;
        }

        public void OnExerciseEndInScene()
        {
        }

        #region Entities

        public bool IsEntityAvailable(string entityName)
        {
            return entities.ContainsKey(entityName);
        }

        public void LoadEntity(string entityName)
        {
            // Loads and caches the prefab without a caller callback. The cache entry appears only
            // once the bundle service answers.
            GetEntity(entityName, null);
        }

        public void GetEntity(string entityName, Action<GameObject> onLoad)
        {
            GameObject prefab;
            // A cached prefab is handed back synchronously, before this method returns. Otherwise
            // onLoad runs later from the bundle callback, or not at all if the asset is not a
            // GameObject.
            if (entities.TryGetValue(entityName, out prefab))
            {
                if (ObjectUtil.IsNotNull(onLoad)) onLoad(prefab);
                return;
            }

            bundleService.LoadAsset(entityName, asset =>
            {
                GameObject loaded = asset as GameObject;
                if (ObjectUtil.IsNull(loaded))
                {
                    errorHandler.RaiseError(ErrorCodes.GROUP_SPAWN, ErrorCodes.CODE_SPAWN_INVALID_PREFAB_NAME, string.Format("Entity [{0}] not found", entityName));
                    return;
                }
                // Indexer assignment rather than Add, so two loads of the same name that are in
                // flight at once both store without throwing.
                entities[entityName] = loaded;
                if (ObjectUtil.IsNotNull(onLoad)) onLoad(loaded);
            });
        }

        public GameObject Create(string entityname)
        {
            GameObject prefab;
            if (!entities.TryGetValue(entityname, out prefab))
            {
                errorHandler.RaiseError(ErrorCodes.GROUP_SPAWN, ErrorCodes.CODE_SPAWN_GAMEOBJECT_NOT_AVAILABLE, string.Format("Entity [{0}] not loaded", entityname));
                return null;
            }
            return Create(prefab);
        }

        public GameObject Create(GameObject prefab)
        {
            // InstantiatePrefab injects the new object's components from the scene container.
            // Creation listeners are then notified, and so are replay listeners when the object is
            // registered for replay.
            GameObject go = container.InstantiatePrefab(prefab);
            if (ObjectUtil.IsNotNull(OnGameObjectCreation)) OnGameObjectCreation(go);
            NotifyReplayObject(go);
            return go;
        }

        public void SafeCreate(string entityName, Action<GameObject> onLoad)
        {
            GetEntity(entityName, prefab =>
            {
                GameObject go = Create(prefab);
                if (ObjectUtil.IsNotNull(onLoad)) onLoad(go);
            });
        }

        public void NetCreate(GameObject prefab, Action<GameObject> onNetSpawn)
        {
            // On a client nothing is instantiated and onNetSpawn is not called. The prefab is only
            // registered so the host's spawn of it can be built here.
            if (netService.IsClient())
            {
                netService.RegisterSpawnableObject(prefab);
                return;
            }

            GameObject go = Create(prefab);
            // Objects are spawned only if they carry a NetworkIdentity and only while the server
            // is active. Other objects stay local but still fire the net creation event and
            // onNetSpawn.
            if (NetworkServer.active && ObjectUtil.IsNotNull(go.GetComponent<NetworkIdentity>()))
            {
                NetworkServer.Spawn(go);
            }
            if (ObjectUtil.IsNotNull(OnNetGameObjectCreation)) OnNetGameObjectCreation(go);
            if (ObjectUtil.IsNotNull(onNetSpawn)) onNetSpawn(go);
        }

        private void NotifyReplayObject(GameObject go)
        {
            RegistrableIdentity identity = go.GetComponent<RegistrableIdentity>();
            if (ObjectUtil.IsNotNull(identity) && identity.IsRegistredOnType(RegistryType.Replay) && ObjectUtil.IsNotNull(OnReplayGameObjectSpawn))
            {
                OnReplayGameObjectSpawn(go);
            }
        }

        #endregion

        public void Destroy(GameObject goToDestroy)
        {
            // Network objects are destroyed through the server so clients drop them too. The timed
            // overload below destroys locally in every case.
            if (NetworkServer.active && ObjectUtil.IsNotNull(goToDestroy.GetComponent<NetworkIdentity>()))
            {
                NetworkServer.Destroy(goToDestroy);
                return;
            }
            Object.Destroy(goToDestroy);
        }

        public void Destroy(GameObject goToDestroy, float time)
        {
            Object.Destroy(goToDestroy, time);
        }

        public void Release(GameObject go)
        {
            Destroy(go);
        }
    }
}
