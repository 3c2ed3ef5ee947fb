namespace VehicleDynamics
{
    /// <summary>
    /// The kickstand of a two-wheeler.
    /// </summary>
    public interface IKickstand
    {
        void Mount(bool isMounted);
        bool IsMounted { get; }
    }
}
