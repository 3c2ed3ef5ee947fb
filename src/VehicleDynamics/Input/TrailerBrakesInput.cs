/*
 * Combines a trailer brake axis with the normal brake axis. The trailer value goes to the vehicle
 * input component. OBDII slot 2 receives the stronger of the two values. The empty Update override
 * means all work happens in FixedUpdate.
 */
using TellaDor.Services;
using UnityEngine;

namespace VehicleDynamics.Input
{
    [System.Serializable]
    public class TrailerBrakesInput : BrakesInput
    {
        [Rewired.ActionIdProperty(typeof(RewiredActions))]
        public int trailerBrakeAxis = 119;

        private Trailer trailer;
        private IVehicleInput vehicleInput;

        public override void Init(IVehicle v, IInputService inputService)
        {
            base.Init(v, inputService);
            // The cast requires the vehicle to be a Trailer and throws otherwise.
            trailer = (Trailer)v;
            vehicleInput = trailer.GetInteriorComponent<IVehicleInput>();
        }

        public override void FixedUpdate()
        {
            SetBrake();
        }

        public override void Update()
        {
        }

        protected override void SetBrake()
        {
            float trailerBrake = inputService.GetAxis(trailerBrakeAxis);
            vehicleInput.SetTrailerBrake(trailerBrake);

            float brake = inputService.GetAxis(brakeAxis);
            //Most aggresive
            int brakeODBII = Utils.Float2ODBII(Mathf.Max(trailerBrake, brake));

            SetValue(2, brakeODBII);
        }
    }
}
