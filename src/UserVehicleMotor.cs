/// <summary>
/// Root component of the motor user vehicle (the one that drives; its trailers have their own user vehicles),
/// which the motor vehicle root validator requires.
/// </summary>
public class UserVehicleMotor : BaseUserVehicle
{
}
