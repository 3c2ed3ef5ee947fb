namespace TellaDor.Services.Passengers.Managers
{
    /// <summary>
    /// A part of the passengers service that it updates every frame once it is ready.
    /// </summary>
    public interface IPassengersServiceUpdateManager
    {
        void OnUpdate();
    }
}
