/*
 * Reads driver inputs from the physics vehicle's data channels and converts them to floats or
 * flags, and also holds two brake values of its own. Every reading goes through vehicleBase, so
 * SetVehiclePhysics must run before any getter or before SetClutchPedal.
 */
using Autohand;
using UnityEngine;
using VehiclePhysics;
using Zenject;
using Input = VehiclePhysics.Input;

namespace VehicleDynamics
{
    public class VehicleInput : IVehicleInput, IComponent, IVehiclePhysicsReliant
    {
        private float trailerBrake = 0;
        private float hiddenBrake = 0;
        VehicleBase vehicleBase;

        public int KeyState()
        {
            // Returns the raw integer at input index 9 without scaling.
            return GetData(Channels.Input, 9);            
        }

        public float Throttle()
        {
            // Raw channel values use a scale of 10000, the same scale SetClutchPedal uses when it
            // writes the clutch back.
            return Utils.ODBII2Float(GetData(Channels.Input, VehiclePhysics.Input.Throttle), 10000f);
        }

        public bool IsHandbrake()
        {
            return GetData(Channels.Input, VehiclePhysics.Input.Handbrake) > 0;
        }

        public float Brake()
        {
            return Utils.GetBraking(vehicleBase);
        }

        public float ClutchPedal()
        {
            return Utils.GetClutchPedal(vehicleBase);
        }

        public void SetClutchPedal(float value)
        {
            int pedalValue = Utils.Float2ODBII(value, 10000f);
            vehicleBase.data.Set(Channels.Input, VehiclePhysics.Input.Clutch, pedalValue);
        }

        public bool IsBraking()
        {
            return Utils.IsBraking(vehicleBase);
        }

        public int RetarderPosition()
        {
            return GetData(Channels.Input, 8);
        }

        /// <summary>
        /// The trailer and hidden brake values are kept only in this object and are never written
        /// to the physics data. Any positive value counts as applied; zero or a negative value does
        /// not.
        /// </summary>
        public bool IsTrailerBrake()
        {
            return trailerBrake > 0;
        }

        public bool IsHiddenBrake()
        {
            return hiddenBrake > 0;
        }

        public void SetTrailerBrake(float brake)
        {
            trailerBrake = brake;
        }

        public void SetHiddenBrake(float hiddenBrake)
        {
            this.hiddenBrake = hiddenBrake;
        }

        public float Steer()
        {
            return Utils.ODBII2Float(GetData(Channels.Input, VehiclePhysics.Input.Steer), 10000f);
        }

        protected int GetData(int idChannel, int idValue)
        {
            return vehicleBase.data.Get(idChannel, idValue);
        }

        public void SetVehiclePhysics(VehicleBase v)
        {
            vehicleBase = v;
        }


        /// <summary>
        /// Both per-wheel brakes always return 0 here.
        /// </summary>
        public float FrontBrake()
        {
            return 0f;
        }

        public float RearBrake()
        {
            return 0f;
        }
    }
}
