/*
 * Publishes the speed control device's mode and status, cast from enums to int, together with the
 * cruise control flag, on every Write.
 */
using TellaDor.Vehicles.Components;
using UnityEngine;
using VehicleDynamics;

namespace TellaDor.Services.Bus
{
    public class SpeedControlDeviceWriter : ComponentWriter<ISpeedControlDevice, SpeedControlDeviceWriter>, IBusWriter
    {
        public void Write()
        {
            // The target speed and the over-limit flag are written only while the device is
            // active, so those keys are not updated while it is inactive.
            if (component.IsActive)
            {
                bus.Write(DataBusKey.TargetSpeedInKmH, component.TargetSpeedInKmH);
                bus.Write(DataBusKey.IsTriyingMoveFasterThanSpeedLimit, component.IsTriyingMoveFasterThanSpeedLimit);
            }
            bus.Write(DataBusKey.SpeedControlDeviceMode, (int)component.CurrentMode);
            bus.Write(DataBusKey.SpeedControlDeviceStatus, (int)component.CurrentStatus);
            bus.Write(DataBusKey.CruiseControlSpeed, component.IsCruiseControlActive);
        }

        public void Dispose()
        {

        }
    }
}
