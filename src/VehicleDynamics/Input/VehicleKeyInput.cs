/*
 * Turns two key buttons into an ignition state on each physics step and passes it to the interior
 * ignition controller found during Init.
 */
using TellaDor.Services;

namespace VehicleDynamics.Input
{
    [System.Serializable]
    public class VehicleKeyInput : BaseInputModule
    {
        [Rewired.ActionIdProperty(typeof(RewiredActions))]
        public int key1Button = RewiredActions.Vehicle_Key1;
        [Rewired.ActionIdProperty(typeof(RewiredActions))]
        public int key2Button = RewiredActions.Vehicle_Key2;
        protected IIgnitionController ignitionController;

        public override void Init(IVehicle v, IInputService inputService)
        {
            base.Init(v, inputService);
            ignitionController = v.GetInteriorComponent<IIgnitionController>();
        }

        public override void FixedUpdate()
        {
            IgnitionState state = GetKeyStatus();
            ignitionController.SetKeyStatus(state);
        }

        /// <summary>
        /// Key1 decides first. If it is released, the state is Off whatever key2 is. Key1 held with
        /// key2 released gives Drive, and both held give Ignite.
        /// </summary>
        protected IgnitionState GetKeyStatus()
        {
            var key1 = inputService.GetButton(key1Button);
            var key2 = inputService.GetButton(key2Button);

            if (key1 == false)
                return IgnitionState.Off;

            if (key2 == false)
                return IgnitionState.Drive;

            return IgnitionState.Ignite;
        }

    }
}
