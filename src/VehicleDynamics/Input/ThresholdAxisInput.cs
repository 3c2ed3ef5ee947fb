/*
 * Remaps an axis between two thresholds, applies a bias curve, and writes the result as an OBDII
 * value to axisId on each physics step.
 */
using UnityEngine;

namespace VehicleDynamics.Input
{
    [System.Serializable]
    public class ThresholdAxisInput : AxisInput
    {
        public float minThreshold;
        public float maxThreshold = 1;
        public float bias = 0.5f;

        public override void FixedUpdate()
        {
            float output = inputService.GetAxis(inputActionId);

            output = GetValue(output);

            int newAxis = Utils.Float2ODBII(output);

            SetValue(axisId, newAxis);
        }

        public float GetValue(float raw)
        {
            // InverseLerp clamps: with min 0.2 and max 1, raw 0.6 gives 0.5 before biasing, and
            // raw 0.1 gives 0.
            return EdyCommonTools.BiasedRatio.BiasedLerpRaw(Mathf.InverseLerp(minThreshold, maxThreshold, raw), bias);
        }
    }
}
