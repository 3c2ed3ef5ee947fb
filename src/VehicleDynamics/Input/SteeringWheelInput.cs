/*
 * Reads the steering axis on each physics step and shapes it. Values inside the dead zone become
 * zero, the remaining range is optionally rescaled, and a bias curve is applied. The result is
 * converted to an OBDII integer and written straight into the VehicleBase input channel. Init
 * casts the vehicle to Vehicle, so it only works with that concrete type.
 */
using UnityEngine;
using Rewired;
using EdyCommonTools;
using TellaDor.Services;

namespace VehicleDynamics.Input
{
    [System.Serializable]
    public class SteeringWheelInput : BaseInputModule
    {
        private VehiclePhysics.VehicleBase vehicleBase;
        [Rewired.ActionIdProperty(typeof(RewiredActions))]
        public int wheelInput = RewiredActions.Vehicle_Wheel;
        [Range(0f, 1f)]
        public float deadZone = 0.02f;
        [Range(0f, 1f)]
        public float bias = 0.5f;
        public bool scale = true;

        public override void Init(IVehicle v, IInputService inputService)
        {
            base.Init(v, inputService);
            vehicleBase = ((Vehicle)v).VehicleBase;
        }

        public override void FixedUpdate()
        {
            if (!enabled)
                return;

            var steerWheel = inputService.GetAxis(RewiredActions.Vehicle_Wheel);

            steerWheel = BiasedSteerWithDeadZone(steerWheel);

            int steerWheelODBII = Utils.Float2ODBII(steerWheel);

            SetValue((int)OBDIIComponent.SteeringWheelPercentage, steerWheelODBII);
        }

        /// <summary>
        /// Overridden to write into VehiclePhysics data rather than through the base path.
        /// </summary>
        protected override void SetValue(int idValue, int value)
        {
            vehicleBase.data.Set(VehiclePhysics.Channel.Input, idValue, value);
        }

        /// <summary>
        /// Shapes the magnitude and restores the sign at the end. Example: with deadZone 0.02, an
        /// input of -0.01 returns 0, and any input at or above 0.02 in magnitude is shaped and
        /// keeps its sign.
        /// </summary>
        public float BiasedSteerWithDeadZone(float steerWheelIn)
        {
            var steerValor = Mathf.Abs(steerWheelIn);

            if (steerValor < deadZone)
                return 0;

            if (scale)
            {
                // Scale receives the range deadZone to 1 and the target 0 to 1, so output can
                // start near zero just past the dead zone instead of jumping.
                steerValor = MathUtils.Scale(steerValor, deadZone, 1, 0f, 1);
            }

            steerValor = BiasedRatio.BiasedLerpRaw(steerValor, bias);


            return Mathf.Sign(steerWheelIn) * steerValor;
        }
    }
}
