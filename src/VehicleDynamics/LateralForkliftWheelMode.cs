namespace VehicleDynamics
{
    /// <summary>
    /// Steering mode of the wheel of a lateral forklift: the standard steering wheel, or the 180 and 360 degrees modes
    /// (the product setting Product_Forklift_WheelMode, 0 by default). The Mode_* names are those the HUD reads from
    /// the data bus (FLWheelMode).
    /// </summary>
    public enum LateralForkliftWheelMode
    {
        default_wheel,
        wheel_180,
        wheel_360,
        Mode_Standard = default_wheel,
        Mode_180 = wheel_180,
        Mode_360 = wheel_360
    }
}
