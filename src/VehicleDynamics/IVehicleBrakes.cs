/*
 * Declares brake and handbrake torques as normalized values, retarder level and torque, and
 * blocking keyed by an owner object; BrakesInput sets the retarder level from its lever.
 */
namespace VehicleDynamics
{
    /// <summary>
    /// The brakes of a vehicle.
    /// </summary>
    public interface IVehicleBrakes
    {
        void Block(object obj);
        void ForceUnblock();
        bool HandBrakeEngaged { get; set; }
        float NormalizedBrakeTorque { get; set; }
        float NormalizedHandBrakeTorque { get; set; }
        int RetarderLevel();
        void SetRetarderLevel(int value);
        int RetarderTorque();
        void Unblock(object obj);
    }
}
