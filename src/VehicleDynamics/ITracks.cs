namespace VehicleDynamics
{
    /// <summary>
    /// The tracks of a tracked vehicle.
    /// </summary>
    public interface ITracks
    {
        void SetLeftTrackInput(int input);
        void SetRightTrackInput(int input);
    }
}
