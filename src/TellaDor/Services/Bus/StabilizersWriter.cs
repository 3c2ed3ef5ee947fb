/*
 * Writes the right and left stabilizer position ratios of the inherited component to the data bus
 * on each Write call.
 */
using VehicleDynamics;

namespace TellaDor.Services.Bus
{
    public class StabilizersWriter : ComponentWriter<IStabilizers, StabilizersWriter>, IBusWriter
    {
        public void Write()
        {
			bus.Write(DataBusKey.RightStabilizerRatio, component.RightPositionRatio);
			bus.Write(DataBusKey.LeftStabilizerRatio, component.LeftPositionRatio);
        }

        public void Dispose()
        {

        }
    }
}
