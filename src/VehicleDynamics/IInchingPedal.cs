namespace VehicleDynamics
{
    /// <summary>
    /// The inching pedal of a forklift.
    /// </summary>
    public interface IInchingPedal
    {
        float InchingPedalValue { get; set; }
    }
}
