/*
 * Reuses the dirty-glass Id and locution but keeps the base Break and Repair unchanged, touching
 * no windshield.
 */
using TellaDor.Vehicles;

namespace VehicleDynamics.Breakdown
{
    [System.Serializable]
    public class DirtyWindshieldOnScreen : global::VehicleDynamics.Breakdown.Breakdown
    {
        public override Id Id => Id.DirtyGlass;
        public override string Locution => "Locution_1975";
    }
}
