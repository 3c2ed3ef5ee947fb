/*
 * Registers the broken-steering Id and locution with only base breakdown behavior.
 */
namespace VehicleDynamics.Breakdown
{
    [System.Serializable]
    public class SteeringBroken : global::VehicleDynamics.Breakdown.Breakdown
    {
        public override Id Id => Id.SteeringBroken;
        public override string Locution => "Locution_0042";
    }
}
