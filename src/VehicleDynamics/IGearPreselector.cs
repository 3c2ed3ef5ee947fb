namespace VehicleDynamics
{
    /// <summary>
    /// The gear preselector of a vehicle.
    /// </summary>
    public interface IGearPreselector
    {
        bool HasPreselectedGear { get; }
        int PreselectedGear { get; }
        void SetBlocked(bool isBlocked);
    }
}
