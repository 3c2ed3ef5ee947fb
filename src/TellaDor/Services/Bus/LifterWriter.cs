/*
 * Writes the lifter's lift and tilt rounded to three decimals and its loaded mass rounded to two,
 * all as floats; a tilt of 0.12345 goes out as 0.123.
 */
using VehicleDynamics;

namespace TellaDor.Services.Bus
{
    public class LifterWriter : ComponentWriter<ILifter, LifterWriter>, IBusWriter
    {
        public void Write()
        {
            bus.Write(DataBusKey.Lift, (float)System.Math.Round(component.LiftValue, 3));
            bus.Write(DataBusKey.Tilt, (float)System.Math.Round(component.TiltValue, 3));
            bus.Write(DataBusKey.MassLoaded, (float)System.Math.Round(component.MassLoaded, 2));
        }

        public void Dispose()
        {

        }
    }
}
