/*
 * Writes the throttle into the physics vehicle's input channel and lets any number of owners block
 * it. SetVehiclePhysics creates the lock set, so it must run before IsBlocked, Block, Unblock or
 * SetThrotleInput.
 */
using UnityEngine;
using VehiclePhysics;
using Zenject;
using Input = VehiclePhysics.Input;

namespace VehicleDynamics
{
    public class VehicleThrotle : IVehicleThrotle, IVehiclePhysicsReliant
    {
        private VehicleBase _vehicle;
        private const float _blockValue = 0;
        private System.Collections.Generic.HashSet<object> _lockList;

        public void SetVehiclePhysics(VehicleBase vehiclebase)
        {
            this._vehicle = vehiclebase;
            _lockList = new System.Collections.Generic.HashSet<object>();
        }

        public void SetThrotleInput(float ratio)
        {
            ratio = IsBlocked ? 0 : ratio;
            SetThrotle(ratio);
        }

        public float NormalizedThrotle { get; set; }

        public bool IsBlocked => _lockList.Count > 0;

        /// <summary>
        /// Adding a lock forces the throttle to 0 at once. The HashSet keeps one entry per owner,
        /// so an owner that blocks twice needs just one Unblock.
        /// </summary>
        public void Block(object obj)
        {
            _lockList.Add(obj);
            SetThrotle(_blockValue);
        }

        /// <summary>
        /// Removing the last lock does not restore the throttle; the next SetThrotleInput writes
        /// the requested value again.
        /// </summary>
        public void Unblock(object obj)
        {
            _lockList.Remove(obj);
        }

        public void ForceUnblock()
        {
            _lockList.Clear();
        }

        private void SetThrotle(float ratio)
        {
            int value = Utils.Float2ODBII(ratio, 10000);
            _vehicle.data.Set(Channels.Input, VehiclePhysics.Input.Throttle, value);
        }

        public int GetThrotle()
        {
            return _vehicle.data.Get(Channels.Input, VehiclePhysics.Input.Throttle);
        }
    }
}
