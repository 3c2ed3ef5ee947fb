namespace VehicleDynamics
{
    /// <summary>
    /// The controls of a backhoe loader.
    /// </summary>
    public interface IBackhoeLoader
    {
        BackhoeLoader.SeatPositionType SeatPosition { get; }
        void SetSeatPosition(BackhoeLoader.SeatPositionType position);
    }
}
