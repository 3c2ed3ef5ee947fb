using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using HutongGames.PlayMaker;
using TellaDor.Host;
using TellaDor.Services;
using TellaDor.Services.Network.Messages;
using TellaDor.Services.RemoteFile;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using Xunit;

namespace TellaDor.Tests
{
    /// <summary>
    /// InstructorDashboardTests shares the helpers below.
    /// </summary>
    public class InstructorTests
    {
        // The instructor post (product STPI, as Application.xml or -Configuration_ProductModel names it) behind the checks:
        // the user picks the simulator to follow (this test plays it: a UNet server on a loopback port), the PI joins it,
        // takes its exercise, initializes the scene services of the network list in order, follows the exercise, and at
        // its end tells the simulator that the evaluation is finished, lets it restart its scene and goes back to the
        // simulators' list.
        [Fact]
        public void BehindTheChecksTheInstructorPostFollowsTheSimulatorsExerciseAndEnds()
        {
            var data = InstructorData();
            // Handlers append in the order their messages arrive, and 170 checks that order.
            var received = new List<NetMessageType>();
            var port = NetworkTests.FreePort();
            using (var program = new RunningProgram(true, data))
            {
                var network = program.Resolve<INetworkService>();
                try
                {
                    var configuration = program.Resolve<TellaDor.Configuration.IConfiguration>();
                    Assert.True(NetworkServer.Listen(port));
                    // This is registered before the post joins, since the post asks for the
                    // exercise when it joins. Id 7 is checked at 161.
                    NetworkServer.RegisterHandler((short)NetMessageType.EXERCISE_PARAMETERS_REQUEST, request =>
                    {
                        received.Add(NetMessageType.EXERCISE_PARAMETERS_REQUEST);
                        var template = configuration.ExerciseTemplatesDB["FreePractice"];
                        var exercise = new ExerciseConfiguration(template) { Id = "7", Title = "Free practice", Description = "-" };
                        NetworkServer.SendToClient(request.conn.connectionId, (short)NetMessageType.EXERCISE_PARAMETERS,
                            new ExerciseParametersNetMessage(exercise, template.Parameters.ToDictionary(p => p.key, p => p.value)));
                    });
                    NetworkServer.RegisterHandler((short)NetMessageType.OnEvaluationFinished, m => received.Add(NetMessageType.OnEvaluationFinished));
                    NetworkServer.RegisterHandler((short)NetMessageType.ST_RESTART_SCN, m => received.Add(NetMessageType.ST_RESTART_SCN));

                    // The host took InstructorData's product and set Instructor mode.
                    Assert.Contains("TellaDor host: product STPI, mode Instructor", program.Log);
                    var fsm = GameObject.Find("STPISimulatorFSM(Clone)").GetComponent<PlayMakerFSM>();
                    Assert.True(UnityHost.RunUntil(() => fsm.ActiveStateName == "Sessions", 60));
                    PickSimulator(program, port);

                    Assert.True(NetworkTests.RunUntil(() => GameObject.Find(ProductFsms.SimulationFsmName) != null
                        && GameObject.Find(ProductFsms.SimulationFsmName).GetComponent<PlayMakerFSM>().ActiveStateName == "Exercise"));
                    var list = ServicesInitializationList.NetworkSceneInitializationOrder;
                    // Each "Initializing service [...] (n/total)" line gives the pair (n, total).
                    var initialized = program.Log
                        .Select(l => Regex.Match(l, @"^ServicesLoaderPlugin Initializing service \[.*\] \((\d+)/(\d+)\)$"))
                        .Where(m => m.Success).Select(m => (int.Parse(m.Groups[1].Value), int.Parse(m.Groups[2].Value))).ToList();
                    // The pairs must be exactly 1..Count with total Count, in log order. A service
                    // skipped, repeated or out of order fails.
                    Assert.Equal(Enumerable.Range(1, list.Count).Select(i => (i, list.Count)), initialized);
                    Assert.Equal(list.Count, program.Log.Count(l => Regex.IsMatch(l, @"^ServicesLoaderPlugin Service \[.*\] ready$")));
                    Assert.Contains("ServicesLoaderPlugin Service [TellaDor.Services.MiniMapService] ready", program.Log);
                    Assert.Equal("7", program.Resolve<IContextService>().CurrentExerciseConfiguration.Id);

                    // After this run the post must still be in Exercise: it has not left on its
                    // own.
                    UnityHost.Run(60);
                    var simulationFsm = GameObject.Find(ProductFsms.SimulationFsmName).GetComponent<PlayMakerFSM>();
                    Assert.Equal("Exercise", simulationFsm.ActiveStateName);
                    // The simulator ends its exercise.
                    NetworkServer.SendToAll((short)NetMessageType.SIM_CLOSE_SESSION, new EmptyNetMessage());

                    // The wait needs both conditions at once: back in the list and the simulation
                    // scene unloaded.
                    Assert.True(NetworkTests.RunUntil(() => fsm.ActiveStateName == "Sessions" && !SceneManager.GetSceneByName(SimulationScene.Name).isLoaded));
                    // The request came first, and the evaluation's end came before the restart.
                    Assert.Equal(new[] { NetMessageType.EXERCISE_PARAMETERS_REQUEST, NetMessageType.OnEvaluationFinished, NetMessageType.ST_RESTART_SCN }, received);
                    Assert.Contains(program.Log, l => l.StartsWith("OrchestratorFromListDispose Scene Orchestrator"));
                    // Any exception during the run fails the test, even if the FSM flow was right.
                    Assert.Empty(program.Exceptions);
                }
                finally
                {
                    network.StopNetwork();
                    NetworkServer.Shutdown();
                }
            }
        }

        // A copy of the data whose Application.xml names the instructor post's product (STPI, or another). At its start
        // the PI deletes the downloads of the last sessions from Temp/ beside the data folder
        // (RemoteFileConstants.COPY_PATH, fixed at its first use in the process), which in the player is its working
        // folder's Temp/, made at the start: it is made here.
        internal static string InstructorData(string product = "STPI")
        {
            // Each call gets a fresh parent, so the moved copy can always take the name data.
            var data = Path.Combine(Directory.CreateTempSubdirectory().FullName, "data");
            Directory.Move(TempDataFolder.CopyOfData(product), data);
            UnityHost.DataPath = data;
            Directory.CreateDirectory(RemoteFileConstants.COPY_PATH);
            return data;
        }

        // The test plays the simulator: a UNet server on a loopback port that answers the post's request with the free
        // practice's exercise (its parameters as parameters changes them); the user picks it in the session list and the
        // post follows its exercise.
        internal static void FollowSimulatorsExercise(RunningProgram program, int port, System.Action<Dictionary<string, string>> parameters = null)
        {
            var configuration = program.Resolve<TellaDor.Configuration.IConfiguration>();
            Assert.True(NetworkServer.Listen(port));
            // This is registered before the pick, since the post asks for the exercise as soon as
            // it joins.
            NetworkServer.RegisterHandler((short)NetMessageType.EXERCISE_PARAMETERS_REQUEST, request =>
            {
                var template = configuration.ExerciseTemplatesDB["FreePractice"];
                var values = template.Parameters.ToDictionary(p => p.key, p => p.value);
                // The callback edits the values in place before they are sent. With no callback,
                // the template's values go.
                parameters?.Invoke(values);
                NetworkServer.SendToClient(request.conn.connectionId, (short)NetMessageType.EXERCISE_PARAMETERS,
                    new ExerciseParametersNetMessage(new ExerciseConfiguration(template) { Id = "7", Title = "Free practice", Description = "-" }, values));
            });
            var fsm = GameObject.Find("STPISimulatorFSM(Clone)").GetComponent<PlayMakerFSM>();
            Assert.True(UnityHost.RunUntil(() => fsm.ActiveStateName == "Sessions", 60));
            PickSimulator(program, port);
            Assert.True(NetworkTests.RunUntil(() => GameObject.Find(ProductFsms.SimulationFsmName) != null && program.SimulationFsm.ActiveStateName == "Exercise"));
        }

        // The simulator that the test plays announces itself on the post's discovery port (its UNet port and student, as
        // a simulator's discovery sends them), and the user clicks its button in the session list.
        internal static void PickSimulator(RunningProgram program, int port)
        {
            // The announcement is one UDP datagram with no retry, so the post's discovery must
            // already be listening.
            Assert.True(UnityHost.RunUntil(() => program.Log.Any(l => l.StartsWith("SimNetworkManager Discovery started")), 60));
            using (var simulator = new System.Net.Sockets.UdpClient())
            {
                // The second field is the UNet port that the post connects to.
                var announcement = System.Text.Encoding.ASCII.GetBytes("SIMNET_SESSION;" + port + ";Alumno;0;SN-1");
                simulator.Send(announcement, announcement.Length, new System.Net.IPEndPoint(System.Net.IPAddress.Loopback, SimulatorNetwork.UdpPort));
            }
            Assert.True(NetworkTests.RunUntil(() => Object.FindObjectOfType<HButtonSimulatorSessionAction>() != null));
            // There is no pointer event data because the click is made from code.
            Object.FindObjectOfType<HButtonSimulatorSessionAction>().OnPointerClick(null);
        }
    }
}
