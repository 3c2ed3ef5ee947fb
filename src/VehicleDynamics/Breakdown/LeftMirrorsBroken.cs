/*
 * Switches off the left rearview mirrors through the injected rearview service while broken. It
 * switches them back on during repair, before the base bookkeeping.
 */
namespace VehicleDynamics.Breakdown
{
    [System.Serializable]
    public class LeftMirrorsBroken : MirrorBroken
    {
        public override Id Id => Id.LeftMirrorBroken;
        
        public override string Locution => "Locution_1442";

        public override void Repair()
        {
            rearviewService.SwitchLeftRearviews(true);
            base.Repair();
        }

        public override void Break()
        {
            rearviewService.SwitchLeftRearviews(false);
            base.Break();
        }
    }
}
