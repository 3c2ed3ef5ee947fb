namespace VehicleDynamics
{
    /// <summary>
    /// Side of a wheel on its axle; the values are those of VehiclePhysics.VehicleBase.WheelPos.
    /// </summary>
    public enum WheelPosition
    {
        /// <summary>
        /// Default is 0, the value an enum field holds when it is never set.
        /// </summary>
        Default = 0,
        Right = 1
    }
}
