/*
 * Writes whether the hand brake is engaged to the HandBrake bus key; Dispose has nothing to
 * release.
 */
using VehicleDynamics;

namespace TellaDor.Services.Bus
{
    public class BrakesWriter : ComponentWriter<IVehicleBrakes, BrakesWriter>, IBusWriter
    {
        public void Write()
        {
            bus.Write(DataBusKey.HandBrake, component.HandBrakeEngaged);
        }

        public void Dispose()
        {

        }
    }
}
