namespace VehicleDynamics
{
    /// <summary>
    /// Position of an automatic gearbox; the values are those of VehiclePhysics.Gearbox.AutomaticGear.
    /// </summary>
    public enum GearboxAutomaticGear
    {
        M = 0,
        P = 1,
        R = 2,
        N = 3,
        D = 4,
        L = 5
    }
}
