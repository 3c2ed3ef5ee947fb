using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

namespace TellaDor.Services.Passengers
{
    /// <summary>
    /// Creates the passengers of a bus scene: loads the passenger models named by the factory service from the
    /// bundles (OnPoolCreated when they are loaded), then creates static (prop) passengers, which are just a model,
    /// and dynamic ones, a passenger logic prefab (common or handicapped, in a wheelchair) with a model under it,
    /// kept in a pool when released.
    /// </summary>
    public class PassengerFactory
    {
        private const string LogTag = "[PassengerFactory]";

        private readonly IGameObjectCreationService _gameObjectCreationService;
        private readonly IBundleService _bundleService;
        private readonly PassengerFactoryService _service;
        /// <summary>
        /// Only Common and Handicapped have logic; a dynamic passenger of any other type cannot be
        /// composed.
        /// </summary>
        private readonly Dictionary<PassengerType, GameObject> _logicPrefabs;

        private readonly List<GameObject> _models = new List<GameObject>();
        private readonly List<PassengerDescriptor> _passengers = new List<PassengerDescriptor>();
        private readonly Dictionary<PassengerType, Queue<Passenger>> _pool = new Dictionary<PassengerType, Queue<Passenger>>();
        private Transform _poolRoot;

        public event Action OnPoolCreated;

        public PassengerFactory(IGameObjectCreationService gameObjectCreationService, IBundleService bundleService,
            PassengerFactoryService service, GameObject commonLogic, GameObject handicappedLogic)
        {
            _gameObjectCreationService = gameObjectCreationService;
            _bundleService = bundleService;
            _service = service;
            _logicPrefabs = new Dictionary<PassengerType, GameObject>
            {
                { PassengerType.Common, commonLogic },
                { PassengerType.Handicapped, handicappedLogic }
            };
        }

        /// <summary>
        /// Loads the passenger models; OnPoolCreated when done.
        /// </summary>
        public void Setup()
        {
            // A null list from the service is loaded as an empty array of names.
            List<string> names = _service.GetPassengers() ?? new List<string>();
            _bundleService.LoadAssets(names.ToArray(), OnModelsLoaded);
        }

        private void OnModelsLoaded(Object[] assets)
        {
            _models.Clear();
            // Only GameObject assets are kept as models; anything else loaded is dropped.
            _models.AddRange(assets.OfType<GameObject>());
            if (_models.Count == 0)
            {
                Debug.LogWarning(LogTag + " No passenger model loaded");
            }

            // Raised even when no model loaded; every creation then returns null.
            OnPoolCreated?.Invoke();
        }

        /// <summary>
        /// Prepares the (empty) pools of dynamic passengers under an inactive root.
        /// </summary>
        public void CreateCompositions()
        {
            // The root is created once under the service, with its local transform kept, and is
            // reused on later calls.
            if (_poolRoot == null)
            {
                _poolRoot = new GameObject("PassengersPool").transform;
                _poolRoot.SetParent(_service.transform, false);
            }

            foreach (PassengerType type in _logicPrefabs.Keys)
            {
                // Existing queues are kept, so calling again does not drop pooled passengers.
                if (!_pool.ContainsKey(type))
                {
                    _pool[type] = new Queue<Passenger>();
                }
            }
        }

        /// <summary>
        /// A static passenger: a random model.
        /// </summary>
        public PassengerDescriptor Create(PassengerType type)
        {
            // A static model is parented nowhere (scene root). Only static passengers are tracked
            // in _passengers; dynamic ones are not.
            PassengerDescriptor descriptor = CreateModel(type, null);
            if (descriptor != null)
            {
                _passengers.Add(descriptor);
            }

            return descriptor;
        }

        public void Destroy(PassengerDescriptor passenger)
        {
            if (ObjectUtil.IsNull(passenger))
            {
                return;
            }

            _passengers.Remove(passenger);
            _gameObjectCreationService.Destroy(passenger.gameObject);
        }

        public List<PassengerDescriptor> GetAllPassengers()
        {
            // Entries ObjectUtil.IsNull reports null are dropped. A copy is returned, so callers
            // may destroy passengers while iterating it.
            _passengers.RemoveAll(p => ObjectUtil.IsNull(p));
            return _passengers.ToList();
        }

        /// <summary>
        /// A dynamic passenger of that type: one from the pool, or a new logic prefab with a random model.
        /// </summary>
        public IPassenger CreateDynamicPassenger(PassengerType type)
        {
            Passenger passenger = null;
            Queue<Passenger> pool;
            if (_pool.TryGetValue(type, out pool))
            {
                // Skips pooled entries ObjectUtil.IsNull reports null: a pool of [null, p] yields
                // p. A new one is composed only when the pool gives none.
                while (pool.Count > 0 && ObjectUtil.IsNull(passenger))
                {
                    passenger = pool.Dequeue();
                }
            }

            if (ObjectUtil.IsNull(passenger))
            {
                passenger = Compose(type);
            }

            if (ObjectUtil.IsNull(passenger))
            {
                return null;
            }

            // Leaves the pool root keeping its world position, then is activated.
            passenger.transform.SetParent(null, true);
            passenger.gameObject.SetActive(true);
            return passenger;
        }

        public void ReleasePassenger(IPassenger passenger)
        {
            Passenger logic = passenger as Passenger;
            if (ObjectUtil.IsNull(logic))
            {
                return;
            }

            // The place is released before the passenger is hidden. _poolRoot is null until
            // CreateCompositions runs, and then the passenger goes to the scene root.
            logic.ReleasePlace();
            logic.gameObject.SetActive(false);
            logic.transform.SetParent(_poolRoot, false);

            // A queue is created on demand, so release works without CreateCompositions.
            if (!_pool.ContainsKey(logic.Type))
            {
                _pool[logic.Type] = new Queue<Passenger>();
            }
            _pool[logic.Type].Enqueue(logic);
        }

        private Passenger Compose(PassengerType type)
        {
            GameObject logicPrefab;
            if (!_logicPrefabs.TryGetValue(type, out logicPrefab) || logicPrefab == null)
            {
                Debug.LogError(LogTag + " No passenger logic for " + type);
                return null;
            }

            GameObject logicObject = _gameObjectCreationService.Create(logicPrefab);
            Passenger passenger = logicObject.GetComponent<Passenger>();
            // The model's descriptor is not tracked in _passengers. With no models loaded, the
            // logic object is left without a model.
            CreateModel(type, logicObject.transform);

            if (type == PassengerType.Handicapped && _service.GetWheelchair() != null)
            {
                GameObject wheelchair = _gameObjectCreationService.Create(_service.GetWheelchair());
                wheelchair.transform.SetParent(logicObject.transform, false);
            }

            return passenger;
        }

        private PassengerDescriptor CreateModel(PassengerType type, Transform parent)
        {
            if (_models.Count == 0)
            {
                Debug.LogWarning(LogTag + " No passenger model to create a " + type + " passenger");
                return null;
            }

            // Random.Range with ints excludes the maximum: with 3 models the index is 0, 1 or 2.
            GameObject model = _gameObjectCreationService.Create(_models[UnityEngine.Random.Range(0, _models.Count)]);
            if (parent != null)
            {
                model.transform.SetParent(parent, false);
            }

            PassengerDescriptor descriptor = model.GetComponent<PassengerDescriptor>();
            // A model without a descriptor gets one, and its type is set on every creation.
            if (descriptor == null)
            {
                descriptor = model.AddComponent<PassengerDescriptor>();
            }
            descriptor._passengerType = type;
            return descriptor;
        }
    }
}
