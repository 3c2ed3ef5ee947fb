/*
 * Simulates a sudden tire blowout on one wheel. Break shrinks its radius, swaps in a flat low-grip
 * friction model, and applies a sideways impulse plus force-feedback jolts. Repair restores the
 * radius and friction saved in Setup and resets the force feedback. The wheel index, normal
 * radius, friction, rigidbody and feedback connection are all cached once in Setup.
 */
using UnityEngine;
using VehicleDynamics.Components;
using VehiclePhysics;
using TellaDor.Feedback;

namespace VehicleDynamics.Breakdown
{
    [System.Serializable]
    public class LeftTireBlast : WheelBreakdown
    {
        private int wheelIndex;
        private float normalRadius;
        private TireFriction normalTyreFriction;
        [Range(0f, 1f), SerializeField]
        private float radiusPercentage = 0.75f;
        [Tooltip("Max Speed in m/s")]
        public float speedLimit = 27.7f; //100Km/h
        [Tooltip("Lateral impulse at the speed limit")]
        [SerializeField]
        private float maxPushingForce;

        private Vector3 blastPosition;

        [SerializeField]
        private readonly TireFriction blastFriction = new TireFriction
        {
            model = TireFriction.Model.Flat,
            settings = new TireFriction.Settings
            {
                adherentFriction = 0.45f
            }
        };

        private Rigidbody rb;
        private ForcefeedbackHardwareConnection fbb;
        public override Id Id => Id.BlowoutLeftTire;
        public override string Locution { get { return "Locution_1120"; } }


        public override void Setup(TellaDor.Vehicles.IUserVehicle userVehicle)
        {
            base.Setup(userVehicle);
            // Axle 0 with the default wheel position selects the wheel, and the same index is used
            // for every later radius and friction change.
            wheelIndex = GetWheelIndex(0, WheelPosition.Default);
            normalRadius = GetWheelRadius(wheelIndex);
            normalTyreFriction = GetTireFriction();
            rb = vehicleBase.cachedRigidbody;
            fbb = userVehicle.GetComponentInVehicle<ForcefeedbackHardwareConnection>();

        }

        public override void Repair()
        {
            SetRadius(normalRadius);
            SetTyreFriction(normalTyreFriction);
            fbb.ResetForceFeedback();
            fbb.SetDefaultFeeling();
            base.Repair();
        }

        public override void Break()
        {
            SetRadius(normalRadius * radiusPercentage);
            SetTyreFriction(blastFriction);
            Blast();
            base.Break();
        }

        private void Blast()
        {
            blastPosition = vehicleBase.GetWheelLocalPosition(GetWheel());
            // The impulse scales with speed: at 13.85 m/s with the 27.7 m/s limit the factor is
            // 0.5, so half of maxPushingForce is applied; at or above the limit it is capped at 1.
            var tyreSpeedPercentage = Mathf.Clamp(rb.velocity.magnitude / speedLimit, 0,1);
            var force = maxPushingForce * tyreSpeedPercentage;
            // Applied in body space along negative x, pushing the vehicle toward its left.
            rb.AddRelativeForce(-Vector3.right * force, ForceMode.Impulse);
            
            fbb.UpdateFBBWheel(0.35f, 0.5f, 0.5f);
            fbb.UpdateRoad(0.5f, 0.4f);
       }

        private void SetRadius(float newRadius)
        {
            SetWheelRadius(wheelIndex, newRadius);
        }

        private void SetTyreFriction(TireFriction newTyreFriction)
        {
            SetWheelTireFriction(wheelIndex, newTyreFriction);
        }

    }
}
