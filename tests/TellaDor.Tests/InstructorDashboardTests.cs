using System.Collections.Generic;
using System.Linq;
using TellaDor.HUD;
using TellaDor.Host;
using TellaDor.Services;
using TellaDor.Services.Network.Messages;
using TellaDor.Services.Telemetry;
using UnityEngine;
using UnityEngine.Networking;
using VehicleDynamics;
using Xunit;
using Object = UnityEngine.Object;

namespace TellaDor.Tests
{
    // The instructor post's mirror of the student's dashboard, behind the checks.
    public class InstructorDashboardTests
    {
        // The instructor post (STPI) follows a simulator (the test plays it: a UNet server on a loopback port, whose
        // exercise names the student's truck). A vehicle info of objects that the simulator has not spawned shows
        // nothing; once the student's truck is known, the PI's scene FSM shows the vehicle dashboard with the Pi
        // components, whose needles follow the telemetry that the simulator sends (72 km/h, then 30).
        [Fact]
        public void TheInstructorsDashboardMirrorsTheStudentsTelemetry()
        {
            var data = InstructorTests.InstructorData();
            var port = NetworkTests.FreePort();
            using (var program = new RunningProgram(true, data))
            {
                var network = program.Resolve<INetworkService>();
                try
                {
                    var configuration = program.Resolve<TellaDor.Configuration.IConfiguration>();
                    Assert.True(NetworkServer.Listen(port));
                    NetworkServer.RegisterHandler((short)NetMessageType.EXERCISE_PARAMETERS_REQUEST, request =>
                    {
                        var template = configuration.ExerciseTemplatesDB["FreePractice"];
                        NetworkServer.SendToClient(request.conn.connectionId, (short)NetMessageType.EXERCISE_PARAMETERS,
                            new ExerciseParametersNetMessage(new ExerciseConfiguration(template) { Id = "7", Title = "-", Description = "-" },
                                template.Parameters.ToDictionary(p => p.key, p => p.value)));
                    });
                    // The product FSM is the one clone of its prefab. The simulator is picked only
                    // once this FSM is in Sessions.
                    var fsm = GameObject.Find("STPISimulatorFSM(Clone)").GetComponent<PlayMakerFSM>();
                    Assert.True(UnityHost.RunUntil(() => fsm.ActiveStateName == "Sessions", 60));
                    InstructorTests.PickSimulator(program, port);
                    Assert.True(NetworkTests.RunUntil(() => GameObject.Find(ProductFsms.SimulationFsmName) != null && program.SimulationFsm.ActiveStateName == "Exercise"));

                    // Net ids 900 and 901 belong to no spawned object, so this info must leave the
                    // post where it was.
                    NetworkServer.SendToAll((short)NetMessageType.VEHICLE_INFO, new MotorVehicleInitNetMessage(new NetworkInstanceId(900), new NetworkInstanceId(901), "RIGID_TRUCK", 0, new List<VehicleDynamics.Breakdown.Id>()));
                    // This gives the post ten frames to react. The checks below hold only if it
                    // ignored the info.
                    UnityHost.Run(10);
                    Assert.Equal("Exercise", program.SimulationFsm.ActiveStateName);
                    Assert.Null(Object.FindObjectOfType<HDES_Speedometer>());

                    var truck = program.Resolve<IVehicleDatabaseService>().PiecesCollection.MotorVehicles[0];
                    var root = UnityHost.BuildAsset(() => Object.Instantiate(truck.rootPrefab));
                    var model = UnityHost.BuildAsset(() => Object.Instantiate(truck.model3DPrefab));
                    // The model is spawned after the root. Once the client has the model (59),
                    // both ids name local objects before the info that names them is sent.
                    NetworkServer.Spawn(root);
                    NetworkServer.Spawn(model);
                    var ids = (root.GetComponent<NetworkIdentity>().netId, model.GetComponent<NetworkIdentity>().netId);
                    Assert.True(NetworkTests.RunUntil(() => ClientScene.FindLocalObject(ids.Item2) != null));
                    NetworkServer.SendToAll((short)NetMessageType.VEHICLE_INFO, new MotorVehicleInitNetMessage(ids.Item1, ids.Item2, "RIGID_TRUCK", 0, new List<VehicleDynamics.Breakdown.Id>()));
                    Assert.True(NetworkTests.RunUntil(() => program.SimulationFsm.ActiveStateName == "FollowExercise"));
                    var speedometer = Object.FindObjectOfType<HDES_Speedometer>();
                    Assert.NotNull(speedometer.GetComponent<HCOM_PI_SpeedometerHandler>());
                    var tachometer = Object.FindObjectOfType<HDES_Tachometer>();
                    Assert.NotNull(tachometer.GetComponent<HCOM_PI_TachometerHandler>());

                    // 2 degrees a km/h and 0.08 a rpm from 210.
                    Telemetry((TelemetryId.IgnitionKey, 1f), (TelemetryId.EngineRunning, 1f), (TelemetryId.Velocity, 72f), (TelemetryId.RPM, 1400f));
                    // Angles fall from 210. At 72 km/h the speed needle is at 210 - 2*72 = 66, and
                    // at 1400 rpm the tachometer is at 210 - 0.08*1400 = 98.
                    Assert.Equal((66f, 98f), (Needle(speedometer), Needle(tachometer)));
                    Telemetry((TelemetryId.Velocity, 30f));
                    // 210 - 2*30 = 150.
                    Assert.Equal(150f, Needle(speedometer));
                }
                finally
                {
                    // This is in finally, so a failed assertion still stops the client and shuts
                    // the static server for the next test.
                    network.StopNetwork();
                    NetworkServer.Shutdown();
                }
            }
        }

        // The simulator's telemetry message, then two seconds of frames.
        private static void Telemetry(params (TelemetryId Id, float Value)[] values)
        {
            NetworkServer.SendToAll((short)NetMessageType.TELEMETRY, new TelemetryNetMessage(values.Select(v => v.Id.Id).ToArray(), values.Select(v => v.Value).ToArray()));
            for (var i = 0; i < 120; i++)
            {
                UnityHost.Frame();
                System.Threading.Thread.Sleep(1);
            }
        }

        // A needle's angle, rounded to the degree.
        private static float Needle(HDES_Dashboard dial)
        {
            // localEulerAngles.z lies in [0, 360), so expected angles are given in that range.
            // Rounding hides float drift.
            return Mathf.Round(dial._needle.Pivot.localEulerAngles.z);
        }
    }
}
