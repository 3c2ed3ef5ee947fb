/*
 * Writes the engine's rpm, running flag, torque and power to the bus. The numbers are rounded to
 * two decimals and sent as floats, so 2412.3456 rpm is written as 2412.35.
 */
using VehicleDynamics;

namespace TellaDor.Services.Bus
{
    public class EngineWriter : ComponentWriter<IEngine, EngineWriter>, IBusWriter
    {
        public void Write()
        {
            bus.Write(DataBusKey.RPM, (float)System.Math.Round(component.Rpm(), 2));
            bus.Write(DataBusKey.EngineRunning, component.IsWorking());
            bus.Write(DataBusKey.EngineTorque, (float)System.Math.Round(component.Torque(), 2));
            bus.Write(DataBusKey.EnginePower, (float)System.Math.Round(component.Power(), 2));
        }

        public void Dispose()
        {

        }
    }
}
