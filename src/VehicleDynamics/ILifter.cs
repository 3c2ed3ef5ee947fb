namespace VehicleDynamics
{
    /// <summary>
    /// The lifting mast of a forklift: lift, tilt, side shift and reach, moved at the normalized speeds its levers
    /// command (-1..1).
    /// </summary>
    public interface ILifter
    {
        float NormalizedLifterSpeedCmd { get; set; }
        float NormalizedTiltSpeedCmd { get; set; }
        float NormalizedSideSpeedCmd { get; set; }
        float NormalizedShiftSpeedCmd { get; set; }
        float HydraulicEffectiveness { get; set; }
        bool IsLifting { get; }
        bool IsMoving { get; }
        float LiftValue { get; }
        float MassLoaded { get; }
        float NormalizedLiftValue { get; }
        float TiltValue { get; }
        void SetSideLocked(bool isLocked);
        void LockAnyMovement(bool isLocked);
    }
}
