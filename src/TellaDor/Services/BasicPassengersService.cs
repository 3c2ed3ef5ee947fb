/*
 * Coordinates passenger transfers at bus stops through the injected managers. InitializeInScene
 * initialises the managers, caches the main vehicle's doors and subscribes to stop-entry and
 * transfer events; FinalizeInScene reverses this. Each frame, once ready, the update managers run,
 * and a flow starts when the bus is in the next stop with its main door open and a request
 * pending. Transfer-completed events then move the flow from unboarding to boarding and on to its
 * finish.
 */
using TellaDor.Services.Passengers;
using TellaDor.Services.Passengers.Managers;
using System.Collections.Generic;
using UnityEngine;
using VehicleDynamics;
using Zenject;

namespace TellaDor.Services
{
    /// <summary>
    /// The passengers of the bus and of the bus stops, through the service's managers: the stop requests of the
    /// passengers in the bus (to get off) and at the next stop (to get on). Once the bus has entered the selected stop
    /// with its door open, the passengers flow: those who asked to get off do, then those waiting get on.
    /// </summary>
    public class BasicPassengersService : MonoService, IPassengersService
    {
        /// <summary>
        /// This name differs from the class name and is the one that appears in log messages.
        /// </summary>
        public override string ServiceName => "DummyPassengersService";

        private List<IPassengersServiceManager> initializableManagers;
        private List<IPassengersServiceUpdateManager> updateableManagers;

        [Inject] private IBusStopManager busStopManager;
        [Inject] private IBusPassengers busPassengers;
        [Inject] private IBusStopPassengersManager busStopPassengers;
        [Inject] private IVehicleService vehicleService;

        /// <summary>
        /// Transfers and request clearing go through these two types, in this order.
        /// </summary>
        private static readonly PassengerType[] PassengerTypes = { PassengerType.Common, PassengerType.Handicapped };
        private IDoorCollection doors;
        private BusStopPassengersDescriptor busStopEntered;
        private bool flowing;

        public override event ServiceReady OnServiceReady;
        public override event ServiceInitializationFailed OnServiceFailed;

        #region LIFE CYCLE

        [Inject]
        private void Inject(List<IPassengersServiceManager> initManagers, List<IPassengersServiceUpdateManager> updateManagers)
        {
            initializableManagers = initManagers;
            updateableManagers = updateManagers;
        }

        public void InitializeInScene(IExerciseConfiguration exerciseConfiguration)
        {
            foreach (var dependency in initializableManagers)
                dependency.Init();

            // MainVehicle must exist when the scene initialises; the doors are looked up once here
            // and cached.
            doors = vehicleService.MainVehicle.Dynamics.GetInteriorComponent<IDoorCollection>();
            vehicleService.MainVehicle.PerceptionController.OnBusStopEnter += HandleBusStopEnter;
            busPassengers.OnTransferStart += HandleUnboardingStart;
            busPassengers.OnTransferCompleted += HandleUnboardingCompleted;
            busStopPassengers.OnTransferStart += HandleBoardingStart;
            busStopPassengers.OnTransferCompleted += HandleBoardingCompleted;

            // Update does nothing until this flag is set, so managers are never updated before
            // Init.
            this.IsServiceReady = true;

            if (ObjectUtil.IsNotNull(OnServiceReady))
                OnServiceReady?.Invoke(this);
        }

        public void FinalizeInScene()
        {
            vehicleService.MainVehicle.PerceptionController.OnBusStopEnter -= HandleBusStopEnter;
            busPassengers.OnTransferStart -= HandleUnboardingStart;
            busPassengers.OnTransferCompleted -= HandleUnboardingCompleted;
            busStopPassengers.OnTransferStart -= HandleBoardingStart;
            busStopPassengers.OnTransferCompleted -= HandleBoardingCompleted;

            foreach (var dependency in initializableManagers)
                dependency.Finish();
        }

        private void Update()
        {
            if (IsServiceReady == false)
                return;

            foreach (var dependency in updateableManagers)
                dependency.OnUpdate();

            // The entered stop must be the one the manager currently selects; entering any other
            // stop stores it but starts nothing. The flowing flag stops a second start.
            if (!flowing && busStopEntered != null && busStopEntered == GetSelectedBusStop() && doors.IsMainDoorOpen() && AnyRequest())
                StartFlow();
        }

        public void OnExerciseEndInScene() { }

        #endregion

        #region FLOW

        private void HandleBusStopEnter(BusStopPassengersDescriptor busStop)
        {
            busStopEntered = busStop;
        }

        // The passengers who asked to get off do, then (when there are none) those waiting get on.
        private void StartFlow()
        {
            flowing = true;
            Debug.Log(ServiceName + " Passengers flow at " + busStopEntered.name);
            OnStartFlow?.Invoke();
            // For example, with one common passenger leaving and one waiting, Transfer sends the
            // leaver, and that completion calls Board once no stop request remains. The boarding
            // completion then calls FinishFlow. With nobody leaving, boarding starts directly, and
            // with nobody on either side the flow finishes at once.
            if (!Transfer(busPassengers, busStopPassengers))
                Board();
        }

        private void Board()
        {
            if (!Transfer(busStopPassengers, busPassengers))
                FinishFlow();
        }

        private void FinishFlow()
        {
            // Clearing the stop means a new flow needs a fresh stop-entry event, even if the door
            // stays open.
            flowing = false;
            busStopEntered = null;
            OnFinishFlow?.Invoke();
        }

        // Whether any passenger goes from one to the other.
        private bool Transfer(IPassengersWithHandicapped from, IPassengers to)
        {
            bool any = false;
            foreach (PassengerType type in PassengerTypes)
            {
                // Only positive counts transfer; a type with zero is skipped and does not make the
                // result true.
                int count = from.CountToBeTransferred(type);
                if (count > 0)
                {
                    from.TransferTo(to, type, count);
                    any = true;
                }
            }
            return any;
        }

        private void HandleUnboardingStart(PassengerType type)
        {
            OnUnboardingStart?.Invoke(type);
        }

        private void HandleUnboardingCompleted(PassengerType type)
        {
            OnUnboardingCompleted?.Invoke(type);
            // Ignored outside a flow; with several types unboarding, boarding waits until the bus
            // has no stop request left.
            if (flowing && !busPassengers.AnyStopRequest())
                Board();
        }

        private void HandleBoardingStart(PassengerType type)
        {
            OnBoardingStart?.Invoke(type);
        }

        private void HandleBoardingCompleted(PassengerType type)
        {
            OnBoardingCompleted?.Invoke(type);
            // The flow ends only when the stop has no request left, so with several types
            // boarding, the last completion ends it.
            if (flowing && !busStopPassengers.AnyStopRequest())
                FinishFlow();
        }

        #endregion

        /// <summary>
        /// Clears the stop manager's requests and the bus requests for both passenger types, then
        /// notifies listeners.
        /// </summary>
        public void ReleaseAllPassengersRequests(bool force = false)
        {
            busStopManager.ReleaseAllRequests();
            foreach (PassengerType type in PassengerTypes)
                busPassengers.ClearRequest(type);
            OnReleaseAllPassengersRequests?.Invoke();
        }

        /// <summary>
        /// Marks bus passengers of this type to get off; UploadRequested is the boarding
        /// counterpart on the stop manager.
        /// </summary>
        public void RequestBusStop(PassengerType passengerType)
        {
            busPassengers.RequestStop(passengerType);
            OnUnboardPassengersRequest?.Invoke(passengerType);
        }

        public event System.Action OnReleaseAllPassengersRequests;
        public event System.Action<PassengerType> OnUnboardPassengersRequest;
        public event System.Action<PassengerType> OnBoardPassengersRequest;
        public event System.Action<PassengerType> OnReleaseUnboardPassengersRequest;
        public event System.Action OnStartFlow;
        public event System.Action OnFinishFlow;
        public event System.Action<PassengerType> OnBoardingStart;
        public event System.Action<PassengerType> OnBoardingCompleted;
        public event System.Action<PassengerType> OnUnboardingStart;
        public event System.Action<PassengerType> OnUnboardingCompleted;

        public bool IsStopRequested(PassengerType type)
        {
            return busPassengers.IsStopRequested(type);
        }

        public bool IsUploadStopRequested(PassengerType type)
        {
            return busStopManager.IsUploadRequested(type);
        }

        /// <summary>
        /// True if anyone in the bus wants off or anyone at the stop wants on; Update needs this to
        /// start a flow.
        /// </summary>
        public bool AnyRequest()
        {
            return busPassengers.AnyStopRequest() || busStopPassengers.AnyStopRequest();
        }

        public void UploadRequested(PassengerType passengerType)
        {
            busStopManager.BoardPassengersRequest(passengerType);
            OnBoardPassengersRequest?.Invoke(passengerType);
        }

        public BusStopPassengersDescriptor GetSelectedBusStop()
        {
            return busStopManager.GetNextBusStop();
        }

        public void ResetAll() { }
    }
}
