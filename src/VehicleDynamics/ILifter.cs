namespace VehicleDynamics
{
    /// <summary>
    /// The lifting mast of a forklift: lift, tilt, side shift and reach.
    /// </summary>
    public interface ILifter
    {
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
