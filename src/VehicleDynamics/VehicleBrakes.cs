/*
 * Writes service-brake and handbrake inputs to the vehicle data bus as integers and keeps a set of
 * owners that hold the brakes blocked. While any owner holds a block, every service-brake input is
 * forced to full. SetVehiclePhysics must run first, because it creates the owner set and supplies
 * the data bus.
 */
using System.Collections.Generic;
using VehiclePhysics;

namespace VehicleDynamics {
    public class VehicleBrakes : IVehicleBrakes, IVehiclePhysicsReliant {
        private VehicleBase vehicle;
        /// <summary>
        /// A set, so repeated Block calls from the same owner count once, and one Unblock fully
        /// releases that owner.
        /// </summary>
        private HashSet<object> lockList;
        /// <summary>
        /// Stepped up or down with no bounds check; it is not written to the bus.
        /// </summary>
        private int retarderLevel;

        public void SetVehiclePhysics(VehicleBase vehiclebase) {
            vehicle = vehiclebase;
            lockList = new HashSet<object>();
        }

        public void SetRetarderLevel(int value) {
            this.retarderLevel = value;
        }

        public void SetNextRetarderLevel() {
            retarderLevel++;
        }

        public void SetPreviousRetarderLevel() {
            retarderLevel--;
        }

        public bool IsBlocked => lockList.Count > 0;


        public void SetBrakesInput(float ratio) {
            // For example, a ratio of 0.2 while blocked becomes 1; the handbrake is never affected
            // by blocking.
            ratio = IsBlocked ? 1 : ratio;
            SetBrakes(ratio);
        }

        public void SetHandbrakeInput(float ratio) {
            SetHandbrake(ratio);
            NormalizedHandBrakeTorque = ratio;
            HandBrakeEngaged = (ratio > 0);
        }

        public float FrontBrake { get; private set; }
        public float RearBrake { get; private set; }

        public void SetFrontBrakeInput(float ratio) {
            FrontBrake = ratio;
            SetBrakesInput(ratio);
        }

        /// <summary>
        /// The rear input drives the handbrake, not the service brake.
        /// </summary>
        public void SetRearBrakeInput(float ratio) {
            RearBrake = ratio;
            SetHandbrakeInput(ratio);
        }

        public void Block(object obj) {
            lockList.Add(obj);
            // Writes full braking at once, without waiting for the next input call.
            SetBrakes(1);
        }

        public void Unblock(object obj) {
            // Writes no release value, so the brake stays at full until the next SetBrakesInput
            // runs with no owner left.
            lockList.Remove(obj);
        }

        public void ForceUnblock() {
            lockList.Clear();
        }

        public int RetarderLevel() {
            return retarderLevel;
        }

        public int RetarderTorque() {
            return vehicle.data.Get(Channel.Vehicle, Busid.TotalBrakingSupplyByRetarder);
        }

        public float NormalizedBrakeTorque { get; set; }

        public float Effectiveness { get; set; }
        public float NormalizedHandBrakeTorque { get; set; }

        public bool HandBrakeEngaged { get; set; }


        private void SetBrakes(float ratio) {
            // Converts the ratio to the integer form the bus stores before writing it to the input
            // channel.
            var data = Utils.Float2ODBII(ratio, 10000);
            vehicle.data.Set(Channel.Input, Busid.BrakeInput, data);
        }

        private void SetHandbrake(float ratio) {
            var data = Utils.Float2ODBII(ratio, 10000);
            vehicle.data.Set(Channel.Input, Busid.HandBrakeInput, data);
        }
    }
}
