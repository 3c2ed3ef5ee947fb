/*
 * Deflates one wheel while broken by shrinking its radius and giving it a flat tire friction model
 * with 0.45 adherent friction. Repair puts back the radius and friction captured in Setup.
 */
using UnityEngine;
using VehicleDynamics.Components;
using VehiclePhysics;

namespace VehicleDynamics.Breakdown
{
    [System.Serializable]
    public class Puncture : WheelBreakdown
    {
        private int wheelIndex;
        private float normalRadius;
        private TireFriction normalTyreFriction;
        [Range(0f, 1f), SerializeField]
        private float radiusPercentage = 0.75f;

        [SerializeField]
        private readonly TireFriction punctureFriction = new TireFriction
        {
            model = TireFriction.Model.Flat,
            settings = new TireFriction.Settings
            {
                adherentFriction = 0.45f
            }
        };

        public override Id Id => Id.Puncture;
        public override string Locution  { get { return "Locution_1976"; } }

        public override void Setup(TellaDor.Vehicles.IUserVehicle userVehicle)
        {
            base.Setup(userVehicle);
            wheelIndex = GetWheelIndex(0, WheelPosition.Default);
            // Normal values are captured only once here, so a change to the wheel made after Setup
            // would be undone by Repair.
            normalRadius = GetWheelRadius(wheelIndex);
            normalTyreFriction = GetTireFriction();
            

        }

        public override void Repair()
        {
            SetRadius(normalRadius);
            SetTyreFriction(normalTyreFriction);
            base.Repair();
        }

        public override void Break()
        {
            // The radius drops to radiusPercentage of normal, for example 0.5 m times 0.75 = 0.375
            // m. Repeated Breaks keep using the saved normal radius, so the shrink does not
            // compound.
            SetRadius(normalRadius * radiusPercentage);
            SetTyreFriction(punctureFriction);
            base.Break();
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
