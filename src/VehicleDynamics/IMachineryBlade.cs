namespace VehicleDynamics
{
    /// <summary>
    /// The front blade of a machine.
    /// </summary>
    public interface IMachineryBlade : IWheelLoaderWrapperBase
    {
    }
}
