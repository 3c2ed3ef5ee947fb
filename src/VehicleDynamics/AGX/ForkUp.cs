namespace VehicleDynamics.AGX
{
    /// <summary>
    /// Handler of the forks leaving the ground.
    /// </summary>
    public delegate void ForkUp();
}
