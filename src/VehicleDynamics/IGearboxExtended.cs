namespace VehicleDynamics
{
    /// <summary>
    /// A gearbox of the component-based model (GenericGearBox), given to its input modules.
    /// </summary>
    public interface IGearboxExtended : IGearbox
    {
        void SetAutomaticMode(GearboxAutomaticGear mode);
    }
}
