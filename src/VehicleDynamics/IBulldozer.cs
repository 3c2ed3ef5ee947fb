namespace VehicleDynamics
{
    /// <summary>
    /// The controls of a bulldozer.
    /// </summary>
    public interface IBulldozer
    {
        float DeceleratorControlInput { get; }
        float IdleControlInput { get; }
        bool IsContraRotating { get; set; }
    }
}
