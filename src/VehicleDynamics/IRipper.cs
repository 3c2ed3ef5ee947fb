namespace VehicleDynamics
{
    /// <summary>
    /// The ripper of a machine.
    /// </summary>
    public interface IRipper : IWheelLoaderWrapperBase
    {
    }
}
