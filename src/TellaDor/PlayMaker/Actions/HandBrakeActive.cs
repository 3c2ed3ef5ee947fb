/*
 * Sets HanbrakeOn from the vehicle input component's handbrake state. OnVehicleReady, subscribed
 * in PostInject, captures both the vehicle dynamics and its input component. The read uses the
 * dynamics reference and the service's ready flag as its gate.
 */
using HutongGames.PlayMaker;
using TellaDor;
using VehicleDynamics;
using Zenject;
using TellaDor.Services;

namespace TellaDor.PlayMaker.Actions {
	[ActionCategory ("User Vehicle")]
	[Tooltip ("is the motor working")]
	public class HandBrakeActive : FsmStateAction {

        private VehicleDynamics.IVehicleService vehicleService;
        IVehicle query;
        IVehicleInput vehicleInput;
        public FsmBool HanbrakeOn;

		[Tooltip ("Repeat every frame.")]
		public bool everyFrame;

		[Inject]
        public void PostInject(VehicleDynamics.IVehicleService vehicleService)
        {
            this.vehicleService = vehicleService;
            vehicleService.SubscribeVehicleReady(OnVehicleReady);
        }
        void OnVehicleReady()
        {
            query = vehicleService.MainVehicle.Dynamics;
            vehicleInput = vehicleService.MainVehicle.Dynamics.GetInteriorComponent<VehicleDynamics.IVehicleInput>();
        }

		public override void OnEnter ()
		{
			Working ();

			if (!everyFrame) {
				Finish ();
			}
        }

		public override void OnUpdate ()
		{
			Working ();
		}

		private void Working()
		{
                // When the gate fails nothing is written, so HanbrakeOn keeps its previous value.
                // OnEnter reads once and finishes unless everyFrame is set.
                if (ObjectUtil.IsNotNull(query) && vehicleService.IsServiceReady)
                {
                    HanbrakeOn.Value = vehicleInput.IsHandbrake();
                }
		}
	}

}
