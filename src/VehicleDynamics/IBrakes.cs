/*
 * Declares a brake contract with a normalized torque, an effectiveness value and owner-based
 * blocking, split into front and rear marker interfaces, plus two two-wheel implementations.
 * FrontBrakes scales the controller's maximum brake torque and RearBrakes scales its handbrake
 * torque, each relative to the value captured in SetVehiclePhysics, which must run first. Both
 * implementations throw from their blocking methods, and their IsBlocked is always false.
 */
using System;
using UnityEngine;
using VehiclePhysics;

namespace VehicleDynamics {
    public interface IBrakes {
        /// <summary>
        /// Campo a regular el porcentaje de coche (0-1).
        /// </summary>
        float NormalizedBrakeTorque { get; set; }

        float Effectiveness { get; set; }

        /// <summary>
        /// Controla si se puede actualizar el valor.
        /// </summary>
        bool IsBlocked { get; }

        /// <summary>
        /// The object passed in identifies who holds the block, so that Unblock can release only
        /// that holder.
        /// </summary>
        void Block(object obj);

        void Unblock(object obj);

        void ForceUnblock();
    }

    public interface IFrontBrakes : IBrakes {
    }

    public interface IRearBrakes : IBrakes {
    }


    public class FrontBrakes : IFrontBrakes, IVehiclePhysicsReliant {
        private VPTwoWheelController vehicle;
        private float fullBrakeTorque;

        /// <summary>
        /// Expressed as a fraction of the torque captured at setup; for example, with 2000
        /// captured, setting 0.5 writes 1000 and reading then returns 0.5. A captured torque of
        /// zero makes the getter divide by zero.
        /// </summary>
        public float NormalizedBrakeTorque {
            get => vehicle.brakes.maxBrakeTorque / fullBrakeTorque;
            set => vehicle.brakes.maxBrakeTorque = value * fullBrakeTorque;
        }

        public float Effectiveness { get; set; }
        /// <summary>
        /// A getter-only auto-property that is never assigned, so it is always false.
        /// </summary>
        public bool IsBlocked { get; }

        public void Block(object obj) {
            throw new NotImplementedException();
        }

        public void Unblock(object obj) {
            throw new NotImplementedException();
        }

        public void ForceUnblock() {
            throw new NotImplementedException();
        }

        public void SetVehiclePhysics(VehicleBase vehicleBase) {
            vehicle = (VPTwoWheelController) vehicleBase;
            // The torque present at this moment becomes the 1.0 reference, so calling this again
            // after scaling would rescale from the reduced value.
            fullBrakeTorque = vehicle.brakes.maxBrakeTorque;
        }
    }

    public class RearBrakes : IRearBrakes, IVehiclePhysicsReliant {
        private VPTwoWheelController vehicle;
        private float fullHandbrakeTorque;

        public float NormalizedBrakeTorque {
            // Same scaling as the front brakes, but on the handbrake torque; for example, 0.25 of
            // 800 writes 200.
            get => vehicle.brakes.handbrakeTorque / fullHandbrakeTorque;
            set => vehicle.brakes.handbrakeTorque = value * fullHandbrakeTorque;
        }

        public float Effectiveness { get; set; }
        public bool IsBlocked { get; }

        public void Block(object obj) {
            throw new NotImplementedException();
        }

        public void Unblock(object obj) {
            throw new NotImplementedException();
        }

        public void ForceUnblock() {
            throw new NotImplementedException();
        }

        public void SetVehiclePhysics(VehicleBase vehicleBase) {
            vehicle = (VPTwoWheelController) vehicleBase;
            fullHandbrakeTorque = vehicle.brakes.handbrakeTorque;
        }
    }
}
