using TellaDor.Services.Passengers;
using System.Collections.Generic;
using UnityEngine;
using TellaDor.Services;

public class DummyPassengerFactoryService : IPassengerFactoryService
{
    public string ServiceName
    {
        get
        {
            return "DummyPassengerFactoryService";
        }
    }

    public bool IsServiceReady
    {
        get;
        private set;
    }

    public event ServiceReady OnServiceReady;
    public event ServiceInitializationFailed OnServiceFailed;

    public void InitializeInScene(TellaDor.IExerciseConfiguration exerciseConfiguration)
    {
        IsServiceReady = true;
        // Without a subscriber the event is null, and invoking it would throw, so it is only
        // raised when someone listens.
        if (ObjectUtil.IsNotNull(OnServiceReady))
        {
            OnServiceReady(this);
        }
    }

    public void FinalizeInScene() { }

    public void OnExerciseEndInScene() { }

    #region Passenger creation/destruction
    /// <summary>
    /// Callers get null from this and from every other creation or lookup method here, and must
    /// handle that themselves.
    /// </summary>
    public PassengerDescriptor CreatePropPassenger(PassengerType type)
    {
        return null;
    }
    public PassengerDescriptor AcquirePropPassenger(PassengerType type)
    {
        return null;
    }
    public IPassenger CreateDynamicPassenger(PassengerType type)
    {
        return null;
    }
    public PassengerDescriptor GetPropPassenger(PassengerType type)
    {
        return null;
    }
    public IPassenger AcquirePassenger(PassengerType type)
    {
        return null;
    }
    public void ReleasePassenger(PassengerDescriptor passenger) { }
    public void ReleasePassenger(IPassenger passenger) { }
    public void DestroyPassenger(PassengerDescriptor passenger) { }
    public void DestroyPassenger(IPassenger passenger) { }

    /// <summary>
    /// Returns null rather than an empty list, so code that enumerates the result must check for
    /// null first.
    /// </summary>
    public List<string> GetPassengers()
    {
        return null;
    }

    public List<PassengerDescriptor> GetAllPassengers()
    {
        return null;
    }

    public GameObject GetWheelchair()
    {
        return null;
    }

    #endregion
}
