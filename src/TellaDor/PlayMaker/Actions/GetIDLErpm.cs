/*
 * Writes the engine's IdleRpm, not its current speed, into AngularSpeedInRpm, either once on entry
 * or every frame with everyFrame. The engine is resolved in a callback that fires when the vehicle
 * is ready.
 */
using HutongGames.PlayMaker;
using Zenject;
using VehicleDynamics;
using TellaDor;

namespace TellaDor.PlayMaker.Actions {
	[ActionCategory ("User Vehicle")]
	[Tooltip ("Gets the RPM")]
	public class GetIDLErpm : FsmStateAction {

		public FsmFloat AngularSpeedInRpm;

		[Tooltip ("Repeat every frame.")]
		public bool everyFrame;
		IEngine engine;


		[Inject]
		public void PostInject(IVehicleService vehicleService)
		{
			vehicleService.SubscribeVehicleReady (() => engine = vehicleService.MainVehicle.Dynamics.GetInteriorComponent<IEngine> ());
		}

		public override void OnEnter ()
		{

			base.OnEnter ();
			DoGetRPM ();

			if (!everyFrame) {
				Finish ();
			}

		}

		public override void OnUpdate ()
		{
			DoGetRPM ();
		}

		void DoGetRPM ()
		{
			// Before that callback has run, the output is 0.
			AngularSpeedInRpm.Value = (engine != null) ? engine.IdleRpm : 0f;
		}
	}
}
