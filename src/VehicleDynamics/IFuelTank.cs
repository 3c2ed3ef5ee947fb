/*
 * Fuel level, capacity, consumption and CO2 figures are read-only here; SetEmpty and SetFillRate
 * are the only members that change the tank.
 */
namespace VehicleDynamics
{
    /// <summary>
    /// The fuel tank of a vehicle: level, consumption and emissions.
    /// </summary>
    public interface IFuelTank
    {
        /// <summary>
        /// Units appear only in member names: kilograms for accumulated CO2, grams per km for
        /// emissions.
        /// </summary>
        float AccumulateEmissionsCo2InKg { get; }
        float AccumulatedConsumption { get; }
        float Capacity { get; }
        float Consumption { get; }
        float DeltaConsumption { get; }
        float EmissionsInGramsPerKm { get; }
        float FillRate { get; }
        float FuelRate { get; }
        float MeanConsumption { get; }
        float MeanEmissionsInGramsPerKm { get; }
        float Quantity { get; }
        float Range { get; }
        void SetEmpty();
        void SetFillRate(float rate);
    }
}
