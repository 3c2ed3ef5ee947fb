namespace VehicleDynamics
{
    /// <summary>
    /// Type of gearbox; the values are those of VehiclePhysics.Gearbox.Type.
    /// </summary>
    public enum GearboxType
    {
        Manual,
        Automatic
    }
}
