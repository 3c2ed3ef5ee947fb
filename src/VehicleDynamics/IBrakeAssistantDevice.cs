namespace VehicleDynamics
{
    /// <summary>
    /// The brake assistant device of a vehicle.
    /// </summary>
    public interface IBrakeAssistantDevice
    {
        BrakeAssistantDevice.Status CurrentState { get; }

        BrakeAssistantDevice.Mode CurrentMode { get; }

        void Init(bool parsedSettingsBrakeAssistant);
    }
}
