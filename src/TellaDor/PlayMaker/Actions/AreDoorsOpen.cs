/*
 * Writes into an FSM boolean whether any door of the main vehicle or its trailers is open, once or
 * every frame. PostInject subscribes to the vehicle service's ready notification. OnVehicleReady
 * then caches the main vehicle's door collection and those of the trailers that have one. OnEnter
 * and OnUpdate both read these cached collections through DoGetDoors, so the vehicle must be ready
 * before the state is entered.
 */
using HutongGames.PlayMaker;
using TellaDor.Vehicles;
using System.Linq;
using VehicleDynamics;
using Zenject;

namespace TellaDor.PlayMaker.Actions {
    [ActionCategory("User Vehicle")]
    [Tooltip("Check if truck-bus-minibus doors are open or not")]
    public class AreDoorsOpen : FsmStateAction {
        private IVehicleService vehicleService;
        private IVehicle mainVehicle;
        private IDoorCollection doorsOfMainVehicle;
        private IDoorCollection[] doorsInTrailers;

        public FsmBool DoorsOpen;
        [Tooltip("Repeat every frame.")]
        public bool everyFrame;

        [Inject]
        public void PostInject(IVehicleService vehicleService) {
            this.vehicleService = vehicleService;
            vehicleService.SubscribeVehicleReady(OnVehicleReady);
        }

        private void OnVehicleReady() {
            mainVehicle = vehicleService.MainVehicle.Dynamics;
            doorsOfMainVehicle = mainVehicle.GetInteriorComponent<IDoorCollection>();
            // Trailers without a door collection are filtered out, so the Any check in DoGetDoors
            // never meets a null entry.
            doorsInTrailers = vehicleService.Trailers
                 .Select(t => t.Dynamics.GetInteriorComponent<IDoorCollection>()).Where(doors => doors != null)
                .ToArray();
        }

        public override void OnEnter() {
            base.OnEnter();

            DoGetDoors();

            if (!everyFrame) {
                Finish();
            }
        }

        public override void OnUpdate() {
            DoGetDoors();
        }

        void DoGetDoors() {
            // Secondary doors only count when the main vehicle reports more than one door state. A
            // trailer only counts when all of its doors are open.
            DoorsOpen.Value = doorsOfMainVehicle.IsMainDoorOpen() || ((doorsOfMainVehicle.DoorsState.Count() > 1) && doorsOfMainVehicle.IsSecondaryDoorsOpen()) || doorsInTrailers.Any(doors => doors.AreAllDoorsOpen());
        }
    }
}
