using UnityEngine;

namespace VehicleDynamics.AGX
{
    /// <summary>
    /// A brake whose torque is proportional to the brake applied: the normalized brake (clamped to 0..1) times the
    /// configured maximum torque.
    /// </summary>
    public class SimpleBrake
    {
        public int maxBrakeTorqueConfig;

        /// <summary>
        /// The brake torque (N·m) for the normalized brake applied.
        /// </summary>
        public float doBrake(float normalizedAppliedBrake)
        {
            return Mathf.Clamp01(normalizedAppliedBrake) * maxBrakeTorqueConfig;
        }
    }
}
