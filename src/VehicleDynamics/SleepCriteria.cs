namespace VehicleDynamics
{
    /// <summary>
    /// When a vehicle may sleep; the values are those of VehiclePhysics.VehicleBase.VehicleSleepCriteria.
    /// </summary>
    public enum SleepCriteria
    {
        Relaxed,
        Strict
    }
}
