namespace VehicleDynamics
{
    /// <summary>
    /// The controls of a vehicle as the driver sets them: key, pedals, handbrake, steering, retarder and the trailer and hidden brakes.
    /// </summary>
    public interface IVehicleInput
    {
        bool IsBraking();
        float ClutchPedal();
        bool IsHandbrake();
        bool IsTrailerBrake();
        int KeyState();
        int RetarderPosition();
        void SetTrailerBrake(float brake);
        float Throttle();
    }
}
