/*
 * Registers the broken-door Id and locution; its Break and Repair overrides only pass through to
 * the base breakdown.
 */
using TellaDor.Vehicles;

namespace VehicleDynamics.Breakdown
{
    [System.Serializable]
    public class DoorBroken : global::VehicleDynamics.Breakdown.Breakdown
    {

        public override Id Id => Id.DoorBroken;
        public override string Locution => "Locution_0054";

        public override void Repair() { base.Repair(); }

        public override void Break() { base.Break();  }
    }
}
