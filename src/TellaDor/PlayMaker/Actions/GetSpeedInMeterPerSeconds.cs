/*
 * Reports the main vehicle's speed in metres per second from its rigidbody, using the vehicle
 * dynamics captured when the vehicle becomes ready.
 */
using HutongGames.PlayMaker;
using TellaDor;
using Zenject;

namespace TellaDor.PlayMaker.Actions {
    [ActionCategory("User Vehicle")]
    [Tooltip("Gets the Speed in meter per seconds of the User Vehicle and store it in a Float Variable")]
    public class GetSpeedInMeterPerSeconds : FsmStateAction
    {
        private VehicleDynamics.IVehicle query;
        /// <summary>
        /// This variable receives metres per second, as computed below, despite its name.
        /// </summary>
        public FsmFloat speedInKmPerHour;
        [Tooltip("Repeat every frame.")]
        public bool everyFrame;

        [Inject]
        public void PostInject(VehicleDynamics.IVehicleService vehicleService)
        {
            vehicleService.SubscribeVehicleReady(()=>query = vehicleService.MainVehicle.Dynamics);
        }

        public override void OnEnter()
        {
            base.OnEnter();
            DoGetSpeed();

            if (!everyFrame)
            {
                Finish();
            }

        }

        public override void OnUpdate()
        {
            DoGetSpeed();
        }

        void DoGetSpeed()
        {
            // Writes 0 until the vehicle reference is set. With everyFrame the value is refreshed
            // each frame; otherwise it is written once before Finish.
            speedInKmPerHour.Value = (query != null) ? query.VehicleRigidbody.SpeedInMeterPerSecond() : 0f;
        }

    }

}
