/*
 * Targets the motorcycle's handbrakeTorque, so the shared brake-failure logic scales and restores
 * the rear brake through these two overrides.
 */
namespace VehicleDynamics.Breakdown
{
    [System.Serializable]
    public class RearBrakeFailure : MotorcycleBrakeFailure
    {
        public override Id Id => Id.RearBrakeFailure;
        public override string Locution => "Locution_1984";

        protected override float GetBrakeValue()
        {
            return motorcycle.brakes.handbrakeTorque;
        }

        protected override void SetBrakeTorque(float newValue)
        {
            motorcycle.brakes.handbrakeTorque = newValue;
        }
    }
}
