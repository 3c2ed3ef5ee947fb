namespace VehicleDynamics
{
    /// <summary>
    /// Position of a load along one direction of its cargo space (lateral, vertical or longitudinal): at the lower
    /// end, centered, or at the upper end.
    /// </summary>
    public enum LoadPosition
    {
        Inferior,
        Medium,
        Superior
    }
}
