/*
 * Declares traffic enums for crossing entities, difficulty, vehicle types, intensity levels,
 * bus-stop events and passenger events.
 */
namespace TellaDor.Services
{
    public enum TCrossingEntityType
    {
        pedestrian = 0,
        animal = 1,
        bicycle = 2,
        tornado = 3,
        dog = 4,
        horse = 5,
        cow = 6,
        pig = 7,
    }

    public enum TDifficulty
    {
        Easy = 0,
        Medium = 1,
        Hard = 2,
    }

    /// <summary>
    /// These values do not match TCrossingEntityType. Pedestrian is 0 in both, but after that they
    /// differ; for example, bicicle here is 1 while bicycle there is 2.
    /// </summary>
    public enum TVehicleType
    {
        pedestrian = 0,
        bicicle = 1,
        bike = 2,
        car = 3,
        rigidtruck = 4,
        bus = 5,
        emergency = 6,
    }

    public enum TrafficIntensity
    {
        None = 0,
        Few = 1,
        Medium = 2,
        Many = 3,
    }

    public enum TBusStopEventType
    {
        OnStopEnter = 0,
        OnReady = 1,
        OnNotReady = 2,
        OnStopExit = 3,
    }

    public enum PassengerEvent
    {
        UploadRequest = 0,
        StopRequest = 1,
        /// <summary>
        /// StartRequest is an alias of UploadRequest; both are 0.
        /// </summary>
        StartRequest = UploadRequest,
    }
}
