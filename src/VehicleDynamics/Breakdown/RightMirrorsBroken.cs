/*
 * Switches off the right rearview mirrors through the injected rearview service while broken. It
 * switches them back on during repair, before the base bookkeeping.
 */
namespace VehicleDynamics.Breakdown
{
    [System.Serializable]
    public class RightMirrorsBroken : MirrorBroken
    {
        public override Id Id => Id.RightMirrorBroken;
        public override string Locution => "Locution_1441";

        public override void Repair()
        {
			rearviewService.SwitchRightRearviews(true);
            base.Repair();
        }

        public override void Break()
        {
			rearviewService.SwitchRightRearviews(false);
            base.Break();
        }
    }
}
