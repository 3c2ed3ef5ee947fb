/*
 * Writes the fuel tank's fill rate, fuel rate, current and mean consumption, emissions in grams
 * per km and range to the bus. Each value is rounded to two decimals before it is cast to float,
 * so a range of 312.4961 goes out as 312.5.
 */
using VehicleDynamics;

namespace TellaDor.Services.Bus
{
    public class FuelTankWriter : ComponentWriter<IFuelTank, FuelTankWriter>, IBusWriter
    {
        public void Write()
        {
            bus.Write(DataBusKey.FillRate, (float)System.Math.Round(component.FillRate, 2));
            bus.Write(DataBusKey.FuelRate, (float)System.Math.Round(component.FuelRate, 2));
            bus.Write(DataBusKey.FuelConsumption, (float)System.Math.Round(component.Consumption, 2));
            bus.Write(DataBusKey.AverageFuelConsumption, (float)System.Math.Round(component.MeanConsumption, 2));
            bus.Write(DataBusKey.Emissions, (float)System.Math.Round(component.EmissionsInGramsPerKm, 2));
            bus.Write(DataBusKey.Range, (float)System.Math.Round(component.Range, 2));
        }

        public void Dispose()
        {

        }
    }
}
