namespace VehicleDynamics
{
    /// <summary>
    /// The brake assistant device of a vehicle.
    /// </summary>
    public interface IBrakeAssistantDevice
    {
        void Init(bool parsedSettingsBrakeAssistant);
    }
}
