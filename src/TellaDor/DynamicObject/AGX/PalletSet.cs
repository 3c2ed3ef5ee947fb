/*
 * Tracks whether a pallet has moved fully from one zone to another, and switches it between merged
 * and split states. At wake-up it links its packages back to itself. Once the simulation finishes
 * initializing, it reads the ids of its own body's geometries. Zone entry and exit calls then
 * count those ids in and out. Entries that arrive before the ids are known are queued and replayed
 * afterwards. A package collision marks the pallet as invalid, which stops zone tracking until
 * `Restart`. The notification mode, set by either `Initialize` overload, selects which split
 * handler `SetSplit` uses and when the scene service is told that the pallet was unloaded.
 */
using AGXUnity;
using TellaDor.Cargo;
using Tellador.DynamicObject.Descriptors;
using Tellador.DynamicObject.Services;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using VehicleDynamics;
using VehicleDynamics.AGX;
using Zenject;

namespace Tellador.DynamicObject.AGX
{
    public class PalletSet : ScriptComponent, IDynamicObjectInitializer
    {

        public CargoMovedNotificationMode NotificationMode;

        public CargoCollisionListenerAGX[] Packages;


        /// <summary>
        /// Ids of the geometries on this pallet's own rigid body; only these ids are counted by the
        /// zone methods.
        /// </summary>
        private HashSet<long> _geometries;

        private string _loadingArea;

        private string _unloadingArea;

        private bool _notValidPackage;

        /// <summary>
        /// Ids of own geometries currently inside a zone. A single set is shared across zones.
        /// </summary>
        private HashSet<long> _geometriesInLoadingZone;

        /// <summary>
        /// Zone entries received before `_geometries` was filled, grouped by zone name.
        /// </summary>
        private Dictionary<string, List<agxCollide.Geometry>> _postProcessQueue;

        private bool _initialized = false;

        private AGXUnity.RigidBody _rigidbody;

        private ISceneObjectsService _sceneObjectsService;

        [SerializeField]
        private GameObject _guideLines;

        private TransformSync _transformSync;

        private IVehicleService _vehicleService;


        /// <summary>
        /// Split handler chosen by `SetSplitFunction`; it stays null until an `Initialize` overload
        /// taking a descriptor or mode runs.
        /// </summary>
        private Action<bool> _fnPtrSetSplit;



        public string LoadingArea
        {
            get { return _loadingArea; }
            // Stored upper-cased, so later comparisons against incoming zone names upper-case
            // those names too.
            private set { _loadingArea = value.ToUpperInvariant(); }
        }

        public string UnloadingArea
        {
            get { return _unloadingArea; }
            private set { _unloadingArea = value.ToUpperInvariant(); }
        }

        /// <summary>
        /// Indicate if this pallet is merged (not splitted into separate rigidbodies)
        /// </summary>
        public bool IsMerged { get; set; }

        /// <summary>
        /// last known position for use on split & merge operation
        /// </summary>
        public Vector3 LastKnownPosition { get; set; }


        [Inject]
        private void Construct(ISceneObjectsService sceneObjectsService, IVehicleService vehicleService)
        {
            _sceneObjectsService = sceneObjectsService;
            _vehicleService = vehicleService;
        }

        protected override void OnAwake()
        {
            _rigidbody = GetComponent<RigidBody>();
            _geometries = new HashSet<long>();
            _geometriesInLoadingZone = new HashSet<long>();
            _postProcessQueue = new Dictionary<string, List<agxCollide.Geometry>>();
            _transformSync = GetComponentInParent<TransformSync>();
            foreach (var cargo in Packages)
            {
                cargo.Pallet = this;
            }
            // Pallets start merged; `SetSplitByDistance` relies on this to ignore a first merge
            // request.
            IsMerged = true;
        }

        protected override bool Initialize()
        {
            // While the simulation is still initializing, the geometries may not be available yet,
            // so reading them is deferred to a coroutine.
            if (State == States.INITIALIZING)
            {
                StartCoroutine(WaitUntilInitialize());
                return true;
            }
            else
            {
                RetrieveGeometries();
            }
            return true;
        }

        /// <summary>
        /// Descriptor init
        /// </summary>
        /// <param name="descriptor"></param>
        public void Initialize(BaseDynamicObjectDescriptor descriptor)
        {
            // The cast throws for any descriptor that is not a `BasePalletDescriptor`.
            NotificationMode = ((BasePalletDescriptor)descriptor).CargoNotificationMode;
            SetSplitFunction();
        }

        /// <summary>
        /// "By code" init
        /// </summary>
        /// <param name="notificationMode"></param>
        public void Initialize(CargoMovedNotificationMode notificationMode)
        {
            NotificationMode = notificationMode;
            SetSplitFunction();
        }

        private void RetrieveGeometries()
        {
            var native = GetComponent<RigidBody>().Native;
            foreach (var geometry in native.getGeometries())
            {
                _geometries.Add(geometry.getId());
            }
            // Once this flag is set, zone entries are handled immediately instead of being queued.
            _initialized = true;
        }

        private IEnumerator WaitUntilInitialize()
        {
            var wait = new WaitForFixedUpdate();
            while (State == States.INITIALIZING)
            {
                yield return wait;
            }
            // Geometries must be read before the replay. `_initialized` then makes the replayed
            // `NotifyEnterInZone` calls count the entries instead of queuing them again into the
            // dictionary being iterated.
            RetrieveGeometries();
            ProcessQueue();
        }

        protected override void OnDestroy()
        {
            _geometries?.Clear();
            _geometries = null;
            _geometriesInLoadingZone?.Clear();
            _geometriesInLoadingZone = null;
        }


        public void NotifyEnterInZone(string zone, agxCollide.Geometry geometry)
        {
            if (_notValidPackage)
            {
                return;
            }
            var id = geometry.getId();
            if (!_initialized)
            {
                AddToPostProcessQueue(zone, geometry);
                return;
            }
            if (!_geometries.Contains(id))
            {
                return;
            }
            _geometriesInLoadingZone.Add(id);
            // The pallet counts as inside only when every own geometry is in. For example, with 2
            // geometries and zone "a": the first entry gives 1 of 2 and nothing happens; the
            // second gives 2 of 2 and LoadingArea becomes "A". If both geometries later fill zone
            // "b", "B" differs from "A", so UnloadingArea becomes "B".
            if (_geometries.Count == _geometriesInLoadingZone.Count)
            {
                if (string.IsNullOrEmpty(LoadingArea))
                {
                    Debug.Log("Entrado en Zona LoadingArea " + zone);
                    LoadingArea = zone;
                    return;
                }
                if (string.CompareOrdinal(zone.ToUpperInvariant(), LoadingArea) != 0)
                {
                    Debug.Log("Entrado en Zona UnloadingArea " + zone);
                    UnloadingArea = zone;
                    // Only zone mode reports the unload here; distance mode reports it from
                    // `SetSplitByDistance` when the pallet merges again.
                    if (NotificationMode == CargoMovedNotificationMode.LOADING_UNLOADING_ZONE_MODE)
                    {
                        _sceneObjectsService.NotifyUnloadedPallet(this);
                    }
                }

            }
        }

        public void NotifyExitFromZone(string zone, agxCollide.Geometry geometry)
        {
            if (_notValidPackage)
            {
                return;
            }
            var id = geometry.getId();
            if (!_geometries.Contains(id))
            {
                return;
            }
            _geometriesInLoadingZone.Remove(id);

            // Acts only once the last own geometry has left. A pallet with no loading area takes
            // the zone it leaves as its loading area.
            if (_geometriesInLoadingZone.Count == 0)
            {
                if (string.IsNullOrEmpty(this.LoadingArea))
                {
                    this.LoadingArea = zone;
                    return;
                }
                
                // Leaving the recorded unloading zone clears it, so a later full entry into a
                // non-loading zone sets it again.
                if (string.Compare(zone.ToUpperInvariant(), UnloadingArea) == 0)
                {
                    Debug.Log("Saliendo de Zona LoadingArea " + zone);
                    UnloadingArea = string.Empty;
                }

                
            }
        }

        private void AddToPostProcessQueue(string zone, agxCollide.Geometry geometry)
        {
            if (!_postProcessQueue.ContainsKey(zone))
            {
                _postProcessQueue.Add(zone, new List<agxCollide.Geometry>());
            }
            _postProcessQueue[zone].Add(geometry);
        }

        private void ProcessQueue() 
        {
            foreach (var k in _postProcessQueue.Keys)
            {
                var v = _postProcessQueue[k];
                foreach (var geometry in v)
                {
                    NotifyEnterInZone(k, geometry);
                }
            }
            _postProcessQueue.Clear();
            // The queue is dropped after the replay; it is used only during start-up.
            _postProcessQueue = null;
        }

        public void NotifyPackageCollision(CargoCollisionListenerAGX packageInPallet)
        {
            // Any package collision invalidates the pallet: zone notifications and the
            // distance-mode unload report are skipped until `Restart`.
            _notValidPackage = true;
        }

        public void SetSplit(bool split)
        {
            // Does nothing until a notification mode has been set through `Initialize`.
            _fnPtrSetSplit?.Invoke(split);
        }



        private void SetSplitByZone(bool split)
        {


            // A split pallet has its transform sync registered with the vehicle service; a merged
            // pallet has it removed.
            IsMerged = !split;
            if (_transformSync == null)
            {
                return;
            }
            if (split)
            {
                _vehicleService.AddTransformSync(_transformSync);
            }
            else
            {
                _vehicleService.RemoveTransformSync(_transformSync);
            }
        }

        private void SetSplitByDistance(bool split)
        {
            // Returns early when the pallet is already in the requested state, e.g. a merge
            // request while `IsMerged` is true. Without this check, an unload would be reported
            // again on every merge call.
            if (IsMerged == !split)
            {
                return;
            }
            SetSplitByZone(split);
            if (_transformSync == null)
            {
                return;
            }
            if (split)
            {
                // Records where the pallet was when it split.
                LastKnownPosition = transform.position;
            }
            else
            {
                // Merging again in distance mode counts as an unload, unless a package collision
                // invalidated the pallet.
                if (NotificationMode == CargoMovedNotificationMode.DISTANCE_MODE)
                {
                    if (!_notValidPackage)
                    {
                        _sceneObjectsService.NotifyUnloadedPallet(this);
                    }
                }
            }

        }

        private void SetSplitFunction()
        {
            if (NotificationMode == CargoMovedNotificationMode.LOADING_UNLOADING_ZONE_MODE)
            {
                _fnPtrSetSplit = SetSplitByZone;
            }
            else
            {
                _fnPtrSetSplit = SetSplitByDistance;
            }
        }

        public void ActivateGuideLines(bool activate)
        {
            if (_guideLines != null)
            {
                _guideLines.SetActive(activate);
            }
        }

        public void Restart()
        {
            ActivateGuideLines(false);
            // Clearing the flag lets zone tracking and unload reports resume after a scene
            // restart.
            _notValidPackage = false;
        }
    }
}
