/*
 * Drives per-axle brakes through AGX lock controllers. BrakeSystemAGX combines the service and
 * hand brake inputs each frame and passes the larger one to every BrakeAGX. Each BrakeAGX turns
 * that input into a torque limit on a lock that holds its axle at the current angle. doBrake
 * relies on the lock controller that BrakeAGX.Init looks up, and Start runs Init on every brake.
 */
using VehicleDynamics.ComponentBasedModel;
using agx;
using AGXUnity;
using System;
using System.Collections.Generic;
using UnityEngine;
using AGXUnity.Model;
using Constraint = AGXUnity.Constraint;
using RangeReal = AGXUnity.RangeReal;

namespace VehicleDynamics.AGX
{
    [System.Serializable]
    public class BrakeAGX
    {
        [SerializeField]
        public AGXUnity.Constraint goBrakeAxle;
        [Tooltip("Multiplier to control the brake distribution")]
        public float BrakeDistribution = 1.0f;
        private Hinge brakeAxe;

        [SerializeField]
        [Tooltip("Max torque in N*m")]
        private int _maxBrakeTorqueConfig = 1000;

        /// <summary>
        /// Setting the value also updates the SimpleBrake so the two stay in step; Init copies it
        /// across once as well.
        /// </summary>
        public int MaxBrakeTorqueConfig
        {
            get { return _maxBrakeTorqueConfig; }
            set
            {
                _maxBrakeTorqueConfig = value;
                m_brake.maxBrakeTorqueConfig = value;
            }
        }

        private AGXUnity.LockController axleLockController;
        SimpleBrake m_brake = new SimpleBrake();

        AGXUnity.RangeReal brakeRange;

        public void Init()
        {
            m_brake.maxBrakeTorqueConfig = MaxBrakeTorqueConfig;
            goBrakeAxle.GetInitialized<Constraint>();
            axleLockController = goBrakeAxle.GetController<LockController>();
            // A tiny compliance makes the lock nearly rigid, so the axle is held firmly within the
            // force range.
            axleLockController.Compliance = 1E-12f;
            brakeRange = new RangeReal(0, 0);
        }

        public void doBrake(float _NormalizedAppliedBrake)
        {
            // Zero or negative input releases the brake completely rather than applying a zero
            // torque range.
            if (_NormalizedAppliedBrake > 0)
            {
                // The input is scaled by BrakeDistribution before the torque is computed. The
                // range is symmetric, so the lock resists rotation in either direction up to that
                // torque.
                float localTorqueBrake = m_brake.doBrake(_NormalizedAppliedBrake * BrakeDistribution);
                brakeRange.Min = -(localTorqueBrake);
                brakeRange.Max = localTorqueBrake;
                ApplyBrake();
            }
            else
            {
                ReleaseBrake();
            }
        }

        private void ApplyBrake()
        {            
            axleLockController.Enable = true;
            axleLockController.ForceRange = brakeRange;
            // Targeting the axle's current angle on each call makes the lock hold the wheel where
            // it is instead of pulling it back to an earlier angle.
            axleLockController.Position = goBrakeAxle.GetCurrentAngle();
        }

        private void ReleaseBrake()
        {
            axleLockController.Enable = false;
        }
    }

    [System.Serializable]
    public class BrakeSystemAGX : BaseVehicleComponent, IVehicleBrakes
    {
        public List<BrakeAGX> brakesList;

        public int RetarderLevel()
        {
            throw new System.NotSupportedException();
        }

        public int RetarderTorque()
        {
            throw new System.NotSupportedException();
        }

        public float NormalizedBrakeTorque { get; set; }
        public float NormalizedHandBrakeTorque { get; set; }
        public bool HandBrakeEngaged { get; set; }
        public float Effectiveness { get; set; }
        public void SetBrakesInput(float ratio)
        {
            throw new System.NotSupportedException();
        }

        public void SetHandbrakeInput(float ratio)
        {
            throw new System.NotSupportedException();
        }

        public void SetFrontBrakeInput(float ratio)
        {
            throw new System.NotSupportedException();
        }

        public void SetRearBrakeInput(float ratio)
        {
            throw new System.NotSupportedException();
        }

        public void SetRetarderLevel(int value)
        {
            throw new System.NotSupportedException();
        }

        public void SetNextRetarderLevel()
        {
            throw new System.NotSupportedException();
        }

        public void SetPreviousRetarderLevel()
        {
            throw new System.NotSupportedException();
        }

        public float FrontBrake { get; }
        public float RearBrake { get; }
        public bool IsBlocked { get; }
        public void Block(object obj)
        {
        }

        public void Unblock(object obj)
        {
        }

        public void ForceUnblock()
        {
        }

        public void Start()
        {
            foreach (var brake in brakesList)
            {
                brake.Init();
            }

            Effectiveness = 1f;
        }

        public override void OnUpdate() 
        {
            // Effectiveness scales only the service brake; the hand brake bypasses it. For
            // example, a 0.5 pedal with Effectiveness 1 and a 0.8 hand brake sends 0.8 to every
            // brake, and each brake then multiplies that by its BrakeDistribution.
            float appliedBrake = this.NormalizedBrakeTorque * this.Effectiveness;

            foreach (var b in brakesList)
            {
                b.doBrake(Math.Max(appliedBrake, NormalizedHandBrakeTorque));
            }
		}
	}
}
