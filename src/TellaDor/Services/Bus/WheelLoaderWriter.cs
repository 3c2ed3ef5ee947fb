/*
 * Writes the wheel loader boom and bucket positions to the data bus. LockedBucket is written as
 * the inverse of BucketEnabled, so a disabled bucket reads as locked.
 */
using VehicleDynamics;

namespace TellaDor.Services.Bus
{
    public class WheelLoaderWriter : ComponentWriter<IWheelLoader, WheelLoaderWriter>, IBusWriter
    {
        public void Write()
        {
            bus.Write(DataBusKey.LockedBucket, !component.BucketEnabled);
            bus.Write(DataBusKey.WheelLoaderBoom, component.BoomPosition);
            bus.Write(DataBusKey.WheelLoaderBucket, component.BucketPosition);
        }

        public void Dispose()
        {

        }
    }
}
