/*
 * Forwards the raw throttle axis on each physics step to the IVehicleThrotle component provided by
 * the base class, with no scaling or OBDII conversion.
 */
using TellaDor.Services;

namespace VehicleDynamics.Input
{
    [System.Serializable]
    public class ThrotleInput : VehicleComponentInput<IVehicleThrotle>
    {
        [Rewired.ActionIdProperty(typeof(RewiredActions))]
        public int throtleAxis = RewiredActions.Vehicle_Throttle;

        private VehiclePhysics.VehicleBase vehicleBase;
        private IVehicleThrotle throtle;

        public override void Init(IVehicle v, IInputService inputService)
        {
            base.Init(v, inputService);
            // Keeps the base-provided component under a typed name; Init must run before
            // FixedUpdate.
            throtle = component;
            vehicleBase = v.VehicleBase;
        }

        public override void FixedUpdate()
        {
            SetThrotle();
        }

        /// <summary>
        /// Subclasses can override this to change what reaches the throttle.
        /// </summary>
        protected virtual void SetThrotle()
        {
            throtle.SetThrotleInput(inputService.GetAxis(throtleAxis));
        }

    }
}
