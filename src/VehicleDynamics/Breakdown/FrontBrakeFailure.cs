/*
 * Targets the motorcycle's maxBrakeTorque, so the shared brake-failure logic scales and restores
 * the front brake torque through these two overrides.
 */
namespace VehicleDynamics.Breakdown
{
    [System.Serializable]
    public class FrontBrakeFailure : MotorcycleBrakeFailure
    {
        public override Id Id => Id.FrontBrakeFailure;
        public override string Locution => "Locution_1985";

        protected override float GetBrakeValue()
        {
            return motorcycle.brakes.maxBrakeTorque;
        }

        protected override void SetBrakeTorque(float newValue)
        {
            motorcycle.brakes.maxBrakeTorque = newValue;
        }
    }
}
