namespace TellaDor.Services.Passengers
{
    /// <summary>
    /// Kind of a passenger, and of the places and bus sections meant for it.
    /// Normal is the name the replay gives to a passenger that is not handicapped: the common one.
    /// </summary>
    public enum PassengerType
    {
        Common,
        Handicapped,
        Normal = Common
    }
}
