namespace VehicleDynamics
{
    /// <summary>
    /// Position of the transfer case lever of a 4x4 vehicle: two-wheel drive high, four-wheel drive high and low.
    /// </summary>
    public enum TransferState
    {
        TwoH,
        FourH,
        FourL
    }
}
