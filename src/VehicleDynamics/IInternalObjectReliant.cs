namespace VehicleDynamics
{
    /// <summary>
    /// An interior component that keeps a copy of some internal object of the VPP vehicle and takes it again when the vehicle asks (RefreshInternalDependencies).
    /// </summary>
    public interface IInternalObjectReliant
    {
        /// <summary>
        /// Takes again the internal object of the VPP vehicle.
        /// </summary>
        void GetInternalObject();
    }
}
