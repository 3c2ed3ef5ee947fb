/*
 * PlayMaker action that sets a bool variable to whether any of four lights is on, read from the
 * injected lights controller. Zenject supplies the lights controller and the vehicle service
 * through PostInject. OnEnter reads once and finishes unless everyFrame is set, in which case
 * OnUpdate repeats the read each frame.
 */
using HutongGames.PlayMaker;
using Zenject;
using TellaDor.VehicleLights;
using VehicleDynamics;
using TellaDor;
using TellaDor.Services;

namespace TellaDor.PlayMaker.Actions {
	[ActionCategory ("User Vehicle")]
	[Tooltip ("Get the state of the lights")]
	public class AreDrivingLightsOn : FsmStateAction {


		public FsmBool LightsOn;

        private IVehicleLightsController LightsController;
        private VehicleDynamics.IVehicleService vehicleService;

        [Tooltip ("Repeat every frame.")]
		public bool everyFrame;

        [Inject]
        public void PostInject(IVehicleLightsController LightsController, VehicleDynamics.IVehicleService vehicleService)
        {
            this.LightsController = LightsController;
            this.vehicleService = vehicleService;        
        }

        public override void OnEnter ()
		{

			base.OnEnter ();

            GetLightsState();

			if (!everyFrame) {
				Finish ();
			}
        }

		public override void OnUpdate ()
		{
            GetLightsState();
		}

        private void GetLightsState() {
            // The read runs only when both injected services exist and the vehicle service reports
            // ready. Otherwise LightsOn keeps whatever value it held before, so it is not reset to
            // false.
            if (ObjectUtil.IsNotNull(LightsController) && ObjectUtil.IsNotNull(vehicleService) && vehicleService.IsServiceReady) {
                LightsOn.Value = LightsController.GetLightStatus(VehicleLightsController.LightID.DippedBeam)
                    || LightsController.GetLightStatus(VehicleLightsController.LightID.FullBeam)
                    || LightsController.GetLightStatus(VehicleLightsController.LightID.BackWorkLight)
                    || LightsController.GetLightStatus(VehicleLightsController.LightID.FrontWorkLight);
            }
        }

	

	}

}
