using VehicleDynamics;

namespace TellaDor.Services.Bus
{
    /// <summary>
    /// Writes the vehicle's speed mode: turtle (slow) or rabbit.
    /// </summary>
    public class RabbitTurtleWriter : ComponentWriter<IRabbitTurtleControl, RabbitTurtleWriter>, IBusWriter
    {
        public void Write()
        {
            bus.Write(DataBusKey.TurtleMode, component.CurrentMode == RabbitTurtleControl.Mode.Turtle);
            bus.Write(DataBusKey.RabbitMode, component.CurrentMode == RabbitTurtleControl.Mode.Rabbit);
        }

        public void Dispose()
        {

        }
    }
}
