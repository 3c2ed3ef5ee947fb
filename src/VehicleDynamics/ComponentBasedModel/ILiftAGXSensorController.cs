namespace VehicleDynamics.ComponentBasedModel
{
    /// <summary>
    /// The sensors of an AGX lift.
    /// </summary>
    public interface ILiftAGXSensorController
    {
        int FLWheelMode();
        float LifterTotalDisplacement();
        float MotionWheelCurrentAngle();
        float WheelTotalEuler();
    }
}
