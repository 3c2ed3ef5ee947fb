namespace VehicleDynamics
{
    /// <summary>
    /// The salt spreader of a vehicle.
    /// </summary>
    public interface ISaltSpreader
    {
        bool IsOn { get; }
        void SetOn(bool isOn);
        void SetSaltSpreaderInput(float input);
        float SpreadAccumulated { get; }
        float SpreadRate { get; }
    }
}
