using TellaDor.Services.Passengers;
using TellaDor.Services.Passengers.Managers;
using System.Collections.Generic;
using Zenject;

namespace TellaDor.Services
{
    public class BasicPassengersService : MonoService, IPassengersService
    {
        public override string ServiceName => "DummyPassengersService";

        private List<IPassengersServiceManager> initializableManagers;
        private List<IPassengersServiceUpdateManager> updateableManagers;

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

            this.IsServiceReady = true;

            if (ObjectUtil.IsNotNull(OnServiceReady))
                OnServiceReady?.Invoke(this);
        }

        public void FinalizeInScene()
        {
            foreach (var dependency in initializableManagers)
                dependency.Finish();
        }

        private void Update()
        {
            if (IsServiceReady == false)
                return;

            foreach (var dependency in updateableManagers)
                dependency.OnUpdate();
        }

        public void OnExerciseEndInScene() { }

        #endregion

        public void ReleaseAllPassengersRequests(bool force = false) { }

        public void RequestBusStop(PassengerType passengerType) { }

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
            return false;
        }

        public bool IsUploadStopRequested(PassengerType type)
        {
            return false;
        }

        public bool AnyRequest()
        {
            return false;
        }

        public void UploadRequested(PassengerType passengerType) { }

        public BusStopPassengersDescriptor GetSelectedBusStop()
        {
            return null;
        }

        public void ResetAll() { }
    }
}
