namespace TellaDor.Services.Passengers.Managers
{
    /// <summary>
    /// A part of the passengers service that it starts when it initializes in the scene and stops when it finalizes.
    /// </summary>
    public interface IPassengersServiceManager
    {
        void Init();

        void Finish();
    }
}
