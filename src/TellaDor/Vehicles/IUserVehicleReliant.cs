namespace TellaDor.Vehicles
{
    /// <summary>
    /// Works on a user vehicle, which is handed over once it is created.
    /// </summary>
    public interface IUserVehicleReliant
    {
        void SetUserVehicle(IUserVehicle userVehicle);
    }
}
