/*
 * Tracks the bus stops in the scene for the main vehicle. Init finds every stop descriptor and
 * removes this component if none exist. Otherwise it subscribes to the vehicle's perception
 * events, adds a trigger box to each stop sized from the vehicle, and hands the stops to the
 * passengers manager. The perception callbacks keep a list of detected stops and an availability
 * flag. OnUpdate uses these to select the perception's next stop, which it reports to the
 * passengers manager and to listeners. Finish destroys the spawned board passengers, unsubscribes
 * and drops the lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Perception;
using UnityEngine;
using VehicleDynamics;
using Zenject;
using Debug = UnityEngine.Debug;

namespace TellaDor.Services.Passengers.Managers
{
    public class BusStopManager : MonoBehaviour, IBusStopManager, IPassengersServiceManager, IPassengersServiceUpdateManager
    {
        /// <summary>
        /// Taken from the main vehicle in SubscribeToPerception and kept, so the handlers are
        /// removed from the same controller later.
        /// </summary>
        private IVehiclePerceptionController _vehiclePerception;

        [Inject] private IVehicleService _vehicleService;

        [InjectOptional] private IPassengerFactoryService _passengerFactoryService;

        /// <summary>
        /// Optional. The private paths use ?. calls on it, while BoardPassengersRequest,
        /// IsUploadRequested and ReleaseAllRequests call it directly.
        /// </summary>
        [InjectOptional] private IBusStopPassengersManager passengersManager;
        [InjectOptional] private IBusPassengers busPassengers;


        public event Action<BusStopPassengersDescriptor> OnBusStopSelected;
        public event Action<BusStopPassengersDescriptor> OnBusStopNearby;

        private BusStopPassengersDescriptor[] _busStops;

        /// <summary>
        /// Set true by any detection. Set false when perception reports no stop entities or when
        /// the detected list becomes empty.
        /// </summary>
        private bool _busStopsAvailable;

        /// <summary>
        /// The stop currently handed to the passengers manager. It stays null until CheckNextStop
        /// selects one.
        /// </summary>
        private BusStopPassengersDescriptor busStopSelected;

        /// <summary>
        /// Stops that perception has detected and not yet reported missing, with no duplicates.
        /// </summary>
        private List<BusStopPassengersDescriptor> _busStopsInitialized;

        /// <summary>
        /// False when the bus passengers service was not injected, which skips the unboard check.
        /// </summary>
        bool BusRequest => busPassengers != null && busPassengers.AnyStopRequest();

        public void Init()
        {
            FindAllBusStops();

            if (_busStops == null || _busStops.Length == 0)
            {
                // Only this component is destroyed. The early return also skips subscribing and
                // leaves _busStopsInitialized null, which Finish checks.
                Destroy(this);
                return;
            }

            SubscribeToPerception();

            _busStopsInitialized = new List<BusStopPassengersDescriptor>();
            CreateBusStopBounds();
            CheckBusStopPassengers();

            passengersManager?.Init(_busStops);
        }


        private void CheckBusStopPassengers()
        {
            // Missing board or unboard positions are only logged; the stop stays in use.
            foreach (var busStopPassengersDescriptor in _busStops)
            {
                if(busStopPassengersDescriptor.boardPassengers.Count < 1)
                    Debug.LogError("Bus stop with undefined positions for board passengers");
                if(busStopPassengersDescriptor.unboardPassengers.Count < 1)
                    Debug.LogError("Bus stop with undefined positions for unboard passengers");

              
            }
        }

        private void DestroyPassengers()
        {
            foreach (var busStopPassengersDescriptor in _busStops)
            {
                // Only board places are checked, and only the first child of each place is treated
                // as a passenger.
                foreach (var place in busStopPassengersDescriptor.boardPassengers)
                {
                    if (place.transform.childCount > 0)
                    {
                        _passengerFactoryService.DestroyPassenger(
                            place.transform.GetChild(0).GetComponentInChildren<PassengerDescriptor>());
                    }
                }
            }
        }
        private void SubscribeToPerception()
        {
            _vehiclePerception = _vehicleService.MainVehicle.PerceptionController;
            _vehiclePerception.OnBusStopDetected += OnBusStopDetected;
            _vehiclePerception.OnBusStopMissing += OnBusStopMissing;
            _vehiclePerception.OnBusStopNearby += HandleBusStopNearby;
        }

        private void UnsubscribeToPerception()
        {
            _vehiclePerception.OnBusStopDetected -= OnBusStopDetected;
            _vehiclePerception.OnBusStopMissing -= OnBusStopMissing;
            _vehiclePerception.OnBusStopNearby -= HandleBusStopNearby;
        }

        private void FindAllBusStops()
        {
            _busStops = FindObjectsOfType<BusStopPassengersDescriptor>();
        }

        /// <summary>
        /// Each stop gets a trigger box, a BusStop tag, the P_Obstacle layer and a
        /// RigidBodyObservable, and the stop's bounds are recorded.
        /// </summary>
        private void CreateBusStopBounds()
        {
            var vehicleSize = _vehicleService.MainVehicle.Dynamics.VehicleSizeQuery.Size;
            foreach (var busStop in _busStops)
            {
                var boxCollider = busStop.busStopCollider.gameObject.AddComponent<BoxCollider>();
                // Vehicle size plus the stop's margin, component by component.
                boxCollider.size = vehicleSize + busStop.marginBusStopArea;
                // Offsets the box so that it extends from the collider's origin toward negative x
                // and z and upward. With a size of (12, 4, 3) the centre is (-6, 2, -1.5), so the
                // box spans x from -12 to 0, y from 0 to 4 and z from -3 to 0.
                boxCollider.center = new Vector3(boxCollider.size.x * -1 / 2, boxCollider.size.y / 2,
                    boxCollider.size.z * -1 / 2);
                boxCollider.isTrigger = true;
                busStop.busStopCollider.gameObject.AddComponent<MultiTag>().AddTag(Tags.BusStop);
                busStop.busStopCollider.gameObject.layer = LayerMask.NameToLayer("P_Obstacle");
                busStop.busStopCollider.gameObject.AddComponent<RigidBodyObservable>();
                // The bounds use the collider's local centre, so they are in the collider object's
                // local space.
                busStop.busStopBounds = new Bounds(boxCollider.center, boxCollider.size);

                if (busStop.busStopCollider.childCount > 0)
                {
                    // The first child is scaled to the box size.
                    busStop.busStopCollider.GetChild(0).transform.localScale = boxCollider.size;
                }
            }
        }

        /// <summary>
        /// Both checks can call CheckNextStop in one frame. The second call finds the stop already
        /// selected and does nothing.
        /// </summary>
        public void OnUpdate()
        {
            CheckUnboarRequested();
            CheckBoardRequested();
        }



        private void CheckBoardRequested()
        {
            if (!_busStopsAvailable)
                return;

            CheckNextStop();
        }

        private void CheckNextStop()
        {
            BusStopPassengersDescriptor busStopSelected = _vehiclePerception.GetNextBusStopEntity;
            // A new stop is chosen only when perception reports one that differs from the current
            // selection. A null report keeps the previous selection.
            if (this.busStopSelected != busStopSelected && busStopSelected != null)
            {
                SelectNextBusStop();
            }
        }
        
        private void UpdatePassengerStatusBusStopMissing(BusStopPassengersDescriptor busStopMissing)
        {

            // When the last detected stop is removed, availability is switched off.
            if(_busStopsInitialized.Contains(busStopMissing))
            _busStopsInitialized.Remove(busStopMissing);

            if (_busStopsInitialized.Count < 1)
            {
                _busStopsAvailable = false;
            }
        }

        private void CheckUnboarRequested()
        {
            if (!BusRequest)
                return;
            if (!_busStopsAvailable)
                return;

            CheckNextStop();
        }

        private void SelectNextBusStop()
        {
            busStopSelected = _vehiclePerception.GetNextBusStopEntity;

            passengersManager?.SelectBusStop(this.busStopSelected);
            OnBusStopSelected?.Invoke(busStopSelected);
        }

        private void OnBusStopMissing(PassengersDescriptor busStop)
        {
            // Forgets the selection only when the missing stop is the selected one.
            if (busStop == busStopSelected && busStopSelected != null)
            {
                busStopSelected = null;
                passengersManager?.ForgetBusStop();
            }
            
            if(!_vehiclePerception.HasBusStopEntities)
                _busStopsAvailable = false;

            // If the descriptor is not a bus stop descriptor, null is passed, nothing is removed,
            // and only the empty-list check runs.
            UpdatePassengerStatusBusStopMissing(busStop as BusStopPassengersDescriptor);
        }

        private void OnBusStopDetected(BusStopPassengersDescriptor busStop)
        {
            _busStopsAvailable = true;

            if (!_busStopsInitialized.Contains(busStop))
                _busStopsInitialized.Add(busStop);
        }

        private void HandleBusStopNearby(BusStopPassengersDescriptor busStop)
        {
            // Every nearby stop is forwarded to the passengers manager, but the event fires only
            // for the selected stop.
            passengersManager?.Near(busStop);

            if (busStop != busStopSelected)
                return;

            if (ObjectUtil.IsNotNull(OnBusStopNearby))
                OnBusStopNearby(busStop);
        }

        public BusStopPassengersDescriptor GetNextBusStop() => busStopSelected;

        public void BoardPassengersRequest(PassengerType passengerType)
        {
            passengersManager.RequestStop(passengerType);
        }

        public bool IsUploadRequested(PassengerType type) {

            return passengersManager.IsStopRequested(type);
        }

        /// <summary>
        /// Clears both passenger types and removes the selected stop from the detected list, while
        /// busStopSelected itself stays set.
        /// </summary>
        public void ReleaseAllRequests()
        {
            passengersManager.ClearRequest(PassengerType.Common);
            passengersManager.ClearRequest(PassengerType.Handicapped);
            if(ObjectUtil.IsNotNull(busStopSelected))
                UpdatePassengerStatusBusStopMissing(busStopSelected);
        }

        public void Finish()
        {
            if(_passengerFactoryService != null)
                DestroyPassengers();
            _busStops = null;
            // A null list means Init returned early or Finish already ran, so there are no
            // perception handlers to remove.
            if(_busStopsInitialized == null)
                return;
            UnsubscribeToPerception();
            _busStopsInitialized.Clear();
            _busStopsInitialized = null;
        }
    }
}
