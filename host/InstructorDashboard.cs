// The instructor post's mirror of the student's dashboard (the HUD's Pi section: HCOM_PI_* components that read the
// telemetry that the simulator sends). The PI's dashboard handlers describe the student's vehicle
// (IVehicleService.RemoteStaticInfo), which the PI learns only from the simulator's VEHICLE_INFO, after its own exercise
// has started: the sources hold nothing that shows the dashboard then (the PI's HUD screens are assets). The PI's
// simulation scene FSM, as its asset would, waits in Exercise for the student's vehicle: the scene's
// StudentVehicleEvent sends it STUDENT_VEHICLE when the vehicle service reports the remote vehicle (OnRemoteVehicle),
// and StudentDashboard shows the vehicle dashboard's screen (Call Method ChangeScreen on the GUI service):
//   Exercise -STUDENT_VEHICLE-> StudentDashboard -FINISHED-> FollowExercise -EndExercise-> EndExercise
// The PI's product names the HUD monitor of its dashboard (Product_Dashboard_screen, product_config_STPI.xml).
using HutongGames.PlayMaker;
using UnityEngine;
using VehicleDynamics;
using Zenject;

namespace TellaDor.Host
{
    public static partial class ProductFsms
    {
        public const string StudentVehicleEvent = "STUDENT_VEHICLE";

        // The states after the PI's Exercise that show the student's dashboard, then follow the exercise to its end.
        private static void InstructorDashboardStates(FsmBuilder fsm)
        {
            fsm.State("StudentDashboard", new FsmStateAction[] { Hud.ChangeScreen(Hud.DashboardScreen) }, "FINISHED", "FollowExercise", "EndExercise", "EndExercise");
            fsm.State("FollowExercise", new FsmStateAction[0], "EndExercise", "EndExercise");
        }
    }

    // On the PI's simulation scene FSM: tells it that the student's vehicle is known.
    public class StudentVehicleEvent : MonoBehaviour
    {
        private IVehicleService vehicleService;

        [Inject]
        public void Construct(IVehicleService vehicleService)
        {
            this.vehicleService = vehicleService;
            vehicleService.OnRemoteVehicle += OnRemoteVehicle;
        }

        private void OnRemoteVehicle()
        {
            GetComponent<PlayMakerFSM>().SendEvent(ProductFsms.StudentVehicleEvent);
        }

        private void OnDestroy()
        {
            if (vehicleService != null)
            {
                vehicleService.OnRemoteVehicle -= OnRemoteVehicle;
            }
        }
    }
}
