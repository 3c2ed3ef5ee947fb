/*
 * Placeholder passengers service that only reports readiness: InitializeInScene sets
 * IsServiceReady and raises OnServiceReady with itself. Request and reset methods have empty
 * bodies, and none of the passenger events is raised here. Every query answers that nothing is
 * pending.
 */
using System;
using TellaDor;
using TellaDor.Services;
using TellaDor.Services.Passengers;

public class DummyPassengersService : IPassengersService
{
    public string ServiceName { get { return nameof(DummyPassengersService); } }
    public bool IsServiceReady { get; private set; }

    public event ServiceReady OnServiceReady;
    public event ServiceInitializationFailed OnServiceFailed;


    public void InitializeInScene(IExerciseConfiguration exerciseConfiguration)
    {
        IsServiceReady = true;

        // Only handlers already subscribed at this point are notified; later subscribers must read
        // IsServiceReady.
        if (ObjectUtil.IsNotNull(OnServiceReady))
        {
            OnServiceReady(this);
        }
    }

    public void FinalizeInScene()
    { }

    public void OnExerciseEndInScene()
    { }

    public void ReleaseAllPassengersRequests(bool force = false)
    { }

    public void RequestBusStop(PassengerType passengerType)
    { }

    public void UploadRequested(PassengerType passengerType)
    { }

    public event Action OnReleaseAllPassengersRequests;
    public event Action<PassengerType> OnUnboardPassengersRequest;
    public event Action<PassengerType> OnBoardPassengersRequest;
    public event Action<PassengerType> OnReleaseUnboardPassengersRequest;
    public event Action OnStartFlow;
    public event Action OnFinishFlow;
    public event Action<PassengerType> OnBoardingStart;
    public event Action<PassengerType> OnBoardingCompleted;
    public event Action<PassengerType> OnUnboardingStart;
    public event Action<PassengerType> OnUnboardingCompleted;

    /// <summary>
    /// Always false, so no stop is reported as requested for any passenger type.
    /// </summary>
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


    /// <summary>
    /// Returns null, so callers get no selected bus stop from this service.
    /// </summary>
    public BusStopPassengersDescriptor GetSelectedBusStop() =>
        null;

    public void ResetAll()
    { }
}
