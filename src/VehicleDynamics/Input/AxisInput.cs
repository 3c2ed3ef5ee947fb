/*
 * Copies one input axis into the vehicle physics data on every physics step. FixedUpdate reads the
 * axis of inputActionId, converts it to an integer with Utils.Float2ODBII at a scale of 10000, and
 * stores it in the Input channel at slot axisId.
 */
namespace VehicleDynamics.Input
{
    using System;
    using Rewired;
    using UnityEngine;
    using VehiclePhysics;

    [Serializable]
    public class AxisInput : BaseInputModule
    {
        [ActionIdProperty(typeof(RewiredActions))]
        public int inputActionId;
        [ConstPopup(typeof(InputData))]
        public int axisId;

        protected VehicleBase vehicleBase;

        public override void Init(IVehicle v, TellaDor.Services.IInputService inputService)
        {
            base.Init(v, inputService);
            vehicleBase = ((Vehicle)v).VehicleBase;
        }

        public override void FixedUpdate()
        {
            SetAxisValue(inputActionId, axisId);
        }

        /// <summary>
        /// The first parameter is the action read from the input service; the second is the data
        /// slot written.
        /// </summary>
        private void SetAxisValue(int axisId, int idValue)
        {
            int value = Utils.Float2ODBII(inputService.GetAxis(axisId), 10000);
            SetValue(idValue, value);
        }

        protected override void SetValue(int idValue, int value)
        {
            vehicleBase.data.Set(Channel.Input, idValue, value);
        }
    }
}
