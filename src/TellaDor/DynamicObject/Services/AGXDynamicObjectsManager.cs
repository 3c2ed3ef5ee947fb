/*
 * Spawns the networked dynamic objects described by scene descriptors, and also spawns objects on
 * demand. `InitializeScene` gathers the descriptors that resolve to a prefab and starts a
 * coroutine that requests the network creation of each one. The creation callbacks then place each
 * object at its descriptor's pose and pass that descriptor to the object's initializers. The
 * success callback fires after the last descriptor is handled. All spawned objects are kept so a
 * scene restart can respawn them and reset their pallets, and `DisposeScene` destroys them.
 */
using TellaDor.Cargo;
using TellaDor.Services;
using TellaDor.Services.Algoryx;
using Tellador.DynamicObject.AGX;
using Tellador.DynamicObject.Descriptors;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Tellador.DynamicObject.Services
{
    public class AGXDynamicObjectsManager : MonoBehaviour, IDynamicObjectsManager, ISceneObjectsManager
    {


        private List<GameObject> _createdObjects;

        private IGameObjectCreationService _gameObjectCreationService;

        private SimNetworkManager _networkService;

        private Action _onSuccessCallback;

        private Action<string> _onFailCallback;

        private List<BaseDynamicObjectDescriptor> _descriptorsInScene;

        private IAlgoryxCollisionsService _algoryxCollisionsService;

        private VehicleDynamics.IVehicleService _vehicleService;

        /// <summary>
        /// Index of the descriptor that the next creation callback is matched to.
        /// </summary>
        private int _currentObjectIndex;

        private float _initialTime;

        /// <summary>
        /// Number of creation requests issued before the coroutine yields for a frame.
        /// </summary>
        private const int numberOfObjectsByFrame = 20;

        private BaseDynamicObjectDescriptor _onDemandObjectDescriptor;

        [Zenject.Inject]
        public void Construct(IGameObjectCreationService gameObjectCreationService, INetworkService networkService, IAlgoryxCollisionsService algoryxCollisionsService, VehicleDynamics.IVehicleService vehicleService)
        {
            this._gameObjectCreationService = gameObjectCreationService;
            // Any other service type becomes null here, which makes `InitializeScene` report
            // failure.
            this._networkService = networkService as SimNetworkManager;
            this._algoryxCollisionsService = algoryxCollisionsService;
            this._vehicleService = vehicleService;
        }

        /// <summary>
        /// ISceneObjectsManager implementation
        /// </summary>
        /// <param name="onSuccess"></param>
        /// <param name="onFail"></param>
        public void InitializeScene(Action onSuccess, Action<string> onFail)
        {
            _onFailCallback = onFail;
            if (_networkService == null)
            {
                _onFailCallback?.Invoke("SimNetworkService is null");
                return;
            }

            _onSuccessCallback = onSuccess;
            _onFailCallback = onFail;
            _createdObjects = new List<GameObject>();
            // Descriptors whose prefab name does not resolve are removed and their icons hidden,
            // so every remaining entry has a prefab.
            _descriptorsInScene = FindObjectsOfType<BaseDynamicObjectDescriptor>().ToList();
            foreach (var missing in _descriptorsInScene.Where(d => NetworkManagerUtils.GetPrefabByName(_networkService, d.PrefabName) == null).ToList())
            {
                missing.IconVisibility(false);
                _descriptorsInScene.Remove(missing);
            }
            // With nothing to spawn, success is reported at once; no creation callback will come.
            if (_descriptorsInScene.Count == 0)
            {
                onSuccess?.Invoke();
                return;
            }
            _initialTime = Time.realtimeSinceStartup;
            _currentObjectIndex = 0;
            StartCoroutine(CreateSomeObjects(_currentObjectIndex));

        }

        /// <summary>
        /// Coroutine optimized for high number of objects. (20 by frame)
        /// </summary>
        /// <param name="descriptorIndex"></param>
        /// <returns></returns>
        public IEnumerator CreateSomeObjects(int descriptorIndex)
        {
            var counter = 0;
            foreach (var descriptor in _descriptorsInScene)
            {
                descriptor.IconVisibility(false);
                var prefab = NetworkManagerUtils.GetPrefabByName(_networkService, descriptor.PrefabName);
                if (prefab != null)
                {
                    _gameObjectCreationService.NetCreate(prefab, HandleOnCreation);
                }
                // Yields after every 20 requests. For example, 45 descriptors pause after the 20th
                // and the 40th, then once more after the loop.
                if (++counter % numberOfObjectsByFrame == 0)
                {
                    yield return null;
                }

            }
            yield return null;
        }


        /// <summary>
        /// Coroutine that creates one object after a frame delay
        /// </summary>
        /// <param name="descriptorIndex"></param>
        /// <returns></returns>
        public IEnumerator CreateObject(int descriptorIndex)
        {
            // Waits for the end of the frame before issuing the single creation request.
            yield return new WaitForEndOfFrame();

            BaseDynamicObjectDescriptor descriptor = _descriptorsInScene[descriptorIndex];
            var prefab = NetworkManagerUtils.GetPrefabByName(_networkService, descriptor.PrefabName);
            if (prefab != null)
            {
                _gameObjectCreationService.NetCreate(prefab, HandleOnCreation);
            }

        }

        /// <summary>
        /// Creates an object on demand at the given pose
        /// </summary>
        /// <param name="prefabName"></param>
        /// <param name="position"></param>
        /// <param name="rotation"></param>
        public void CreateObject(string prefabName, Vector3 position, Quaternion rotation)
        {
            if (!string.IsNullOrEmpty(prefabName))
            {
                var prefab = NetworkManagerUtils.GetPrefabByName(_networkService, prefabName);
                if (prefab != null)
                {
                    // Needs `InitializeScene` to have run first, since that is where
                    // `_createdObjects` is created.
                    _gameObjectCreationService.NetCreate(prefab, (spawned) =>
                    {
                        HandleOnCreationOnDemand(spawned, position, rotation);
                    });
                }
            }
        }

        /// <summary>
        /// Allow register creation callback
        /// </summary>
        /// <param name="prefabName"></param>
        /// <param name="position"></param>
        /// <param name="rotation"></param>
        /// <param name="createdCallback"></param>
        public void CreateObject(string prefabName, Vector3 position, Quaternion rotation, Action<GameObject> createdCallback)
        {
            if (!string.IsNullOrEmpty(prefabName))
            {
                var prefab = NetworkManagerUtils.GetPrefabByName(_networkService, prefabName);
                if (prefab != null)
                {
                    _gameObjectCreationService.NetCreate(prefab, (spawned) =>
                    {
                        HandleOnCreationOnDemand(spawned, position, rotation, null, createdCallback);
                    });
                }
            }
        }

        /// <summary>
        /// Allow creation with descriptor (inferring type of body and pallet split mode)
        /// </summary>
        /// <param name="descriptor"></param>
        /// <param name="position"></param>
        /// <param name="rotation"></param>
        public void CreateObject(BaseDynamicObjectDescriptor descriptor, Vector3 position, Quaternion rotation)
        {
            var prefab = NetworkManagerUtils.GetPrefabByName(_networkService, descriptor.PrefabName);
            if (prefab != null)
            {
                _gameObjectCreationService.NetCreate(prefab, (spawned) =>
                {
                    // The descriptor supplies the initialization settings, such as the pallet
                    // notification mode, while the pose comes from the arguments.
                    HandleOnCreationOnDemand(spawned, position, rotation, descriptor);
                });
            }
        }

        private void HandleOnCreation(GameObject obj)
        {
            _createdObjects.Add(obj);
            // Pairs this object with the descriptor at the current index. This assumes one
            // callback per request, arriving in request order.
            BaseDynamicObjectDescriptor descriptor = _descriptorsInScene[_currentObjectIndex];
            if (descriptor != null)
            {
                foreach (var physicsOperationBehaviour in obj.GetComponentsInChildren<PhysicsOperationBehaviour>())
                {
                    physicsOperationBehaviour.CollisionsService = _algoryxCollisionsService;
                    // Moves the spawned body to the descriptor marker's position and rotation.
                    physicsOperationBehaviour.Translate(descriptor.transform.position, descriptor.transform.rotation, true);
                }
                foreach (var initializer in obj.GetComponentsInChildren<IDynamicObjectInitializer>())
                {
                    initializer.Initialize(descriptor);
                }
            }
            // Advances the index until the last descriptor. The callback for that last descriptor
            // reports success and logs the load time measured from `_initialTime`.
            if (_currentObjectIndex < _descriptorsInScene.Count - 1)
            {
                _currentObjectIndex++;
                return;
            }
            _onSuccessCallback?.Invoke();
            Debug.Log(this.GetType() + " " + String.Format(" Dynamic objects loaded in {0} sec. instance id {1}", Time.realtimeSinceStartup - _initialTime, GetHashCode()));
        }

        private void HandleOnCreationOnDemand(GameObject obj, Vector3 position, Quaternion rotation, BaseDynamicObjectDescriptor descriptor = null, Action<GameObject> ondemandCallback = null)
        {
            _createdObjects.Add(obj);

            foreach (var physicsOperationBehaviour in obj.GetComponentsInChildren<PhysicsOperationBehaviour>())
            {
                physicsOperationBehaviour.CollisionsService = _algoryxCollisionsService;
                physicsOperationBehaviour.Translate(position, rotation, true);
            }
            foreach (var initializer in obj.GetComponentsInChildren<IDynamicObjectInitializer>())
            {
                if (descriptor == null)
                {
                    // Without a descriptor, pallets default to distance-based notification.
                    initializer.Initialize(CargoMovedNotificationMode.DISTANCE_MODE);
                }
                else
                {
                    initializer.Initialize(descriptor);
                }
                
            }
            ondemandCallback?.Invoke(obj);
        }

        private void HandleOnCreationLegacy(GameObject obj)
        {
            _createdObjects.Add(obj);
            BaseDynamicObjectDescriptor descriptor = _descriptorsInScene[_currentObjectIndex];
            if (descriptor != null)
            {
                foreach (var physicsOperationBehaviour in obj.GetComponentsInChildren<PhysicsOperationBehaviour>())
                {
                    physicsOperationBehaviour.CollisionsService = _algoryxCollisionsService;
                    physicsOperationBehaviour.Translate(descriptor.transform.position, descriptor.transform.rotation, true);
                }
                foreach (var initializer in obj.GetComponentsInChildren<IDynamicObjectInitializer>())
                {
                    initializer.Initialize(descriptor);
                }
            }
            // This variant requests the next object only after the current one is created, one per
            // frame through the `CreateObject` coroutine.
            if (_currentObjectIndex < _descriptorsInScene.Count - 1)
            {
                _currentObjectIndex++;
                StartCoroutine(CreateObject(_currentObjectIndex));
                return;
            }
            _onSuccessCallback?.Invoke();
            Debug.Log(String.Format("Loaded in {0} sec. instance id {1}", Time.realtimeSinceStartup - _initialTime, GetHashCode()));
        }

        /// <summary>
        /// Executed when scene restart alert is raised at runtime
        /// </summary>

        public void StartRestartScene()
        {
            foreach (var sceneObject in _createdObjects)
            {
                // Respawn is looked up on the root object, and the pallet anywhere below it.
                var pboAux = sceneObject.GetComponent<PhysicsOperationBehaviour>();
                if (pboAux != null)
                {
                    pboAux.Respawn();
                }
                var palletsetAux = sceneObject.GetComponentInChildren<PalletSet>();
                if (palletsetAux != null)
                {
                    palletsetAux.Restart();
                }
            }
        }

        public void EndRestartScene()
        {

        }

        public void DisposeScene()
        {
            foreach (var sceneObject in _createdObjects)
            {
                // Destroy is deferred by Unity until the end of the frame; the list is cleared
                // right away.
                Destroy(sceneObject);            
            }
            _createdObjects?.Clear();
        }
    }
}
