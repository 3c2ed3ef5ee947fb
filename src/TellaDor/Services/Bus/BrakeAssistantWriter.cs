using VehicleDynamics;

namespace TellaDor.Services.Bus
{
    /// <summary>
    /// Writes the brake assistant device's status and mode (its warning colour).
    /// </summary>
    public class BrakeAssistantWriter : ComponentWriter<IBrakeAssistantDevice, BrakeAssistantWriter>, IBusWriter
    {
        public void Write()
        {
            bus.Write(DataBusKey.BrakeAssistantStatus, (int)component.CurrentState);
            bus.Write(DataBusKey.BrakeAssistantMode, (int)component.CurrentMode);
        }

        public void Dispose()
        {

        }
    }
}
