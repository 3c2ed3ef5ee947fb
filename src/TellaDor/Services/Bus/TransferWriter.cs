/*
 * Mirrors the transfer case state onto the data bus once per Write. It writes the transfer
 * position, the differential lock, and separate values for 2H, 4H and 4L.
 */
using UnityEngine;
using VehicleDynamics;

namespace TellaDor.Services.Bus
{
    public class TransferWriter : ComponentWriter<ITransfer, TransferWriter>, IBusWriter
    {
        public void Write()
        {
            bus.Write(DataBusKey.Transfer, component.TransferPosition);
			bus.Write(DataBusKey.DifferentialLock, component.DifferentialBlock);
			bus.Write(DataBusKey.TwoH, component.TwoH);
			bus.Write(DataBusKey.FourH, component.FourH);
			bus.Write(DataBusKey.FourL, component.FourL);
		}

        public void Dispose()
        {

        }
    }
}
