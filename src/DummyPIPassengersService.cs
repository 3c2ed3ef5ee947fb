/*
 * Placeholder PI passengers service. InitializeInScene marks it ready and raises OnServiceReady
 * with itself, while the other members do nothing. None of its request events is raised, and
 * BusSystemAvailable stays false.
 */
using System;
using TellaDor;
using TellaDor.Services;
using TellaDor.Services.Passengers;

public class DummyPIPassengersService : IPIPassengersService
{
    public string ServiceName { get { return nameof(DummyPIPassengersService); } }
    public bool IsServiceReady { get; private set; }

    public event ServiceReady OnServiceReady;
    public event ServiceInitializationFailed OnServiceFailed;

    public void InitializeInScene(IExerciseConfiguration exerciseConfiguration)
    {
        IsServiceReady = true;

        // The ready event is raised only when ObjectUtil.IsNotNull accepts the handler delegate.
        if (ObjectUtil.IsNotNull(OnServiceReady))
        {
            OnServiceReady(this);
        }
    }

    public void FinalizeInScene() 
    { }

    public void OnExerciseEndInScene()
    { }

    public event Action OnNetReleaseAllPassengersRequests;
    public event Action<PassengerType> OnNetRequestBusStop;
    public event Action<PassengerType> OnNetUploadRequested;

    public bool BusSystemAvailable { get; }
}
