namespace TellaDor.Vehicles
{
    /// <summary>
    /// The windshield of a vehicle.
    /// </summary>
    public interface IWindshield
    {
        void SetInteriorGlassState(GLASS_STATE glassState);
    }
}
