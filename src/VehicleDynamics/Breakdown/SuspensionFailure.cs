/*
 * Collapses one wheel's suspension while broken. Break switches off dynamic suspension updates and
 * anti-roll bars, cuts the damper to brokenPercentage and zeroes the spring. Repair restores the
 * damper and spring rates saved in Setup and turns the auxiliary components back on.
 */
using System;
using TellaDor.Vehicles;
using UnityEngine;
using VehicleDynamics.Components;
using VehiclePhysics;

namespace VehicleDynamics.Breakdown
{
    [System.Serializable]
    public class SuspensionFailure : WheelBreakdown
    {
        [SerializeField, Range(0f, 1f)]
        private float brokenPercentage = 0.1f;
        
        private VPWheelCollider wheel;
        private float normalDamper;
        private float normalSpringRate;

        private VPDynamicSuspension[] dynamicSuspension = null;
        private VPAntiRollBar[] antiRollBar = null;
        
        public override Id Id => Id.SuspensionFailure;
        public override string Locution => "Locution_0047";

        public override void Setup(IUserVehicle usrVehicle)
        {
            base.Setup(usrVehicle);
            // GetWheel picks axle 0 at the default position; the damper and spring rates read here
            // are the values every Repair returns to.
            wheel = GetWheel();
            normalDamper = wheel.damperRate;
            normalSpringRate = wheel.springRate;
            dynamicSuspension = ComponentUtils.GetComponents<VPDynamicSuspension>(vehicleBase, false);
            antiRollBar = ComponentUtils.GetComponents<VPAntiRollBar>(vehicleBase, false);
        }

        public override void Repair()
        {
            SetDamper(normalDamper);
            SetSpringRate(normalSpringRate);
            SetAuxiliarSuspensionComponents(true);
            base.Repair();
        }

        public override void Break()
        {
            SetAuxiliarSuspensionComponents(false);
            // With a normal damper of 2000 and brokenPercentage 0.1 the wheel keeps a damper of
            // 200, while the spring rate goes to 0.
            SetDamper(normalDamper * brokenPercentage);
            SetSpringRate(0);
            base.Break();
        }

        private void SetDamper(float newDamper)
        {
            wheel.damperRate = newDamper;
        }

        private void SetSpringRate(float newSpringRate)
        {
            wheel.springRate = newSpringRate;
        }

        private void SetAuxiliarSuspensionComponents(bool e)
        {
            // True resumes suspension updates and enables anti-roll bars; false does the reverse.
            foreach (var c in dynamicSuspension)
            {
                c.disableSuspensionUpdates = !e;
            }

            foreach (var p in antiRollBar)
            {
                p.enabled = e;
            }
        }

    }
}
