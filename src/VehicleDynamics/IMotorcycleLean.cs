namespace VehicleDynamics
{
    /// <summary>
    /// The lean of a two-wheeler.
    /// </summary>
    public interface IMotorcycleLean
    {
        float LeanInput { get; set; }
    }
}
