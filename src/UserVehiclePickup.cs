/// <summary>
/// Root component of a pickup user vehicle: a motor user vehicle with a transfer case (the motor vehicle makes its
/// TransferController for it), which may carry an inclinometer in the cabin (the HUD shows the inclinometer panel
/// only then) and whose transmission can break down.
/// </summary>
public class UserVehiclePickup : UserVehicleMotor
{
    public bool activeInclinometer;

    private bool brokenTransmission;

    public bool IsTransmissionBroken => brokenTransmission;

    public void SetBrokenTransmission(bool broken)
    {
        brokenTransmission = broken;
    }
}
