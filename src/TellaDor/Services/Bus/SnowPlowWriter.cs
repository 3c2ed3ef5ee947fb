/*
 * Writes the snow plow state to the data bus. The removal rate and the accumulated removed snow
 * are the sums of the left and right blades. It also writes each blade's turn angle, the lift
 * height, the salt spread rate, the floating mode flag and whether the salt spreader is on.
 */
using TellaDor.Vehicles.Components;
using UnityEngine;
using VehicleDynamics;

namespace TellaDor.Services.Bus
{
    public class SnowPlowWriter : ComponentWriter<ISnowPlow, SnowPlowWriter>, IBusWriter
    {
        public void Write()
        {
            bus.Write(DataBusKey.SnowVolume, component.LeftBlade.RemovingRate + component.RightBlade.RemovingRate);
            bus.Write(DataBusKey.SnowVolumeAccumulated, component.LeftBlade.SnowRemovedAccumulated + component.RightBlade.SnowRemovedAccumulated);
            bus.Write(DataBusKey.RightShovelAngle, component.RightBlade.Turn);
            bus.Write(DataBusKey.LeftShovelAngle, component.LeftBlade.Turn);
            bus.Write(DataBusKey.ShovelHeight, component.Lift);
            bus.Write(DataBusKey.AmountOfSalt, component.SaltSpreader.SpreadRate);
            bus.Write(DataBusKey.FloatingMode, component.IsInFloatingMode);
            bus.Write(DataBusKey.SaltSpread, component.SaltSpreader.IsOn);
        }

        public void Dispose()
        {

        }
    }
}
