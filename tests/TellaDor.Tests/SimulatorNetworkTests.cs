using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Rewired;
using TellaDor.Host;
using TellaDor.Services;
using TellaDor.Services.Network.Messages;
using UnityEngine;
using UnityEngine.Networking;
using VehicleDynamics.Breakdown;
using Xunit;
using static TellaDor.Tests.InputTests;

namespace TellaDor.Tests
{
    // The network of the simulator (product ST): behind the checks, its product FSM hosts the network session (StartNet,
    // on the NetworkManager prefab's ports, free ports of this machine here) and the free practice runs in it. The test
    // plays the instructor post: a UNet client of the simulator on the loopback, and a UDP socket on another loopback
    // address (127.0.0.2), which shares the simulator's UDP port.
    public class SimulatorNetworkTests
    {
        // The instructor post asks for the exercise and gets its parameters; its vehicle's info gets the simulator's
        // truck back; a breakdown that the truck cannot take (the clutch of its automatic gearbox) comes back to the
        // instructor post as an error, and not to the simulator's own user; an error of the instructor post reaches the
        // simulator's user once (one net error, one popup).
        [Fact]
        public void TheInstructorPostGetsTheExerciseTheTruckAndTheErrorsOfTheSimulator()
        {
            using (var program = new SimulatorProgram())
            {
                // The gearbox is automatic, so the clutch breakdown below cannot apply to this
                // truck.
                program.StartFreePractice(("WEATHER_TYPE", "RAINY"), ("DAYTIME", "NIGHT"), ("TRANSMISSION_TYPE", "AUTOMATIC"));
                var pi = program.Join();
                try
                {
                    Dictionary<string, string> parameters = null;
                    pi.RegisterHandler((short)NetMessageType.EXERCISE_PARAMETERS, m => parameters = m.ReadMessage<ExerciseParametersNetMessage>().ExerciseParameters);
                    pi.Send((short)NetMessageType.EXERCISE_PARAMETERS_REQUEST, new EmptyNetMessage());
                    Assert.True(NetworkTests.RunUntil(() => parameters != null));
                    Assert.Equal(("Testland", "RAINY", "NIGHT"), (parameters["SCENARIO"], parameters["WEATHER_TYPE"], parameters["DAYTIME"]));

                    var vehicles = new List<MotorVehicleInitNetMessage>();
                    pi.RegisterHandler((short)NetMessageType.VEHICLE_INFO, m => vehicles.Add(m.ReadMessage<MotorVehicleInitNetMessage>()));
                    // Invalid ids and an empty breakdown list describe the instructor's own car;
                    // the answer describes the simulator's truck.
                    pi.Send((short)NetMessageType.VEHICLE_INFO, new MotorVehicleInitNetMessage(NetworkInstanceId.Invalid, NetworkInstanceId.Invalid, "INSTRUCTOR_CAR", 0, new List<Id>()));
                    Assert.True(NetworkTests.RunUntil(() => vehicles.Count == 1));
                    Assert.Equal("RIGID_TRUCK", vehicles[0].MenuKey);
                    // The clutch is still among the truck's breakdowns; it is refused only when it
                    // is triggered.
                    Assert.Contains(Id.ClutchBroken, vehicles[0].VehicleBreakdownsList);

                    var errors = new List<NetError>();
                    pi.RegisterHandler((short)NetMessageType.ERROR, m => errors.Add(m.ReadMessage<ErrorNetMessage>().errorId));
                    Device.Press(RewiredActions.Breakdown_Break_Clutch);
                    Assert.True(NetworkTests.RunUntil(() => errors.Count == 1));
                    // Ten more frames would catch a second copy of the error.
                    UnityHost.Run(10);
                    Assert.Equal(new[] { NetError.BREAKDOWN }, errors);
                    // This log key marks the popup shown to the simulator's user; a refused
                    // breakdown must not produce it.
                    Assert.DoesNotContain(program.Log, l => l.Contains("hud_configuration_not_available"));

                    var netErrors = new List<NetError>();
                    // Subscribing before the send means the error cannot be missed.
                    program.Scene.Resolve<INetworkMessageService>().onNetError += netErrors.Add;
                    pi.Send((short)NetMessageType.PI_ERROR, new ErrorNetMessage(NetError.ENVIRONMENT));
                    Assert.True(NetworkTests.RunUntil(() => netErrors.Count > 0));
                    UnityHost.Run(10);
                    Assert.Equal(new[] { NetError.ENVIRONMENT }, netErrors);
                    Assert.Single(program.Log, l => l.Contains("hud_configuration_not_available"));
                }
                finally
                {
                    pi.Shutdown();
                    // Resetting Rewired keeps the pressed clutch action from carrying into later
                    // tests.
                    ReInput.Reset();
                }
            }
        }

        // The simulator's end of the exercise reaches the instructor post (SIM_CLOSE_SESSION); the simulator waits for
        // the instructor post to end its evaluation (PI_LEAVING_SESSION) and its scene (PI_CLOSED), and goes back to the
        // menu at once. In the next exercise (the session stays up), an instructor post that leaves but never closes is
        // waited for, then the simulator ends alone; one that never answers is not waited for past the first delay.
        [Fact]
        public void TheSimulatorEndsTheExerciseWithTheInstructorPostAndWaitsForIt()
        {
            using (var program = new SimulatorProgram())
            {
                // Declared outside the loop so the finally can shut down a client left open when
                // an assertion fails mid-round.
                var pi = (NetworkClient)null;
                try
                {
                    // The order matters: each round runs on the session the earlier rounds left
                    // up.
                    foreach (var instructor in new[] { "leaves and closes", "leaves", "silent" })
                    {
                        program.StartFreePractice();
                        pi = program.Join();
                        var signals = new List<string>();
                        program.Scene.Resolve<PILeavingNetSessionSignal>().Listen(() => signals.Add("leaving"));
                        program.Scene.Resolve<PIClosedNetSessionSignal>().Listen(() => signals.Add("closed"));
                        var closing = 0;
                        pi.RegisterHandler((short)NetMessageType.SIM_CLOSE_SESSION, m => closing++);

                        // Time.time moves with the frames UnityHost runs, so the measured wait is
                        // game time.
                        var start = Time.time;
                        program.SimulationFsm.SendEvent("EndExercise");
                        Assert.True(NetworkTests.RunUntil(() => closing == 1));
                        if (instructor != "silent")
                        {
                            // OnEvaluationFinished is what fires the leaving signal.
                            pi.Send((short)NetMessageType.OnEvaluationFinished, new EmptyNetMessage());
                        }
                        if (instructor == "leaves and closes")
                        {
                            // One second of frames before closing puts the expected wait at 1 to 2
                            // s.
                            UnityHost.Run(60);
                            // ST_RESTART_SCN is what fires the closed signal.
                            pi.Send((short)NetMessageType.ST_RESTART_SCN, new EmptyNetMessage());
                        }
                        Assert.True(NetworkTests.RunUntil(() => program.ProductFsm.ActiveStateName == "Results"));
                        var waited = Time.time - start;
                        program.AcceptResults();

                        switch (instructor)
                        {
                            case "leaves and closes":
                                Assert.Equal(new[] { "leaving", "closed" }, signals);
                                Assert.InRange(waited, 1f, 2f);
                                break;
                            case "leaves":
                                Assert.Equal(new[] { "leaving" }, signals);
                                Assert.InRange(waited, 15f, 16f);
                                break;
                            default:
                                Assert.Empty(signals);
                                Assert.InRange(waited, 5f, 6f);
                                break;
                        }
                        // Each round's client is shut down before the next round's client joins.
                        pi.Shutdown();
                    }
                }
                finally
                {
                    pi?.Shutdown();
                }
            }
        }

        // A UDP message containing SCENARIO gets the exercise's scenery back from the simulator's scene (UDPListener),
        // at the sender's address; any other message gets no answer.
        [Fact]
        public void AScenarioRequestGetsTheSceneryBack()
        {
            using (var program = new SimulatorProgram())
            using (var pi = new UdpClient { ExclusiveAddressUse = false })
            {
                program.StartFreePractice();
                // ReuseAddress has to be set before Bind so this socket can share the simulator's
                // UDP port.
                pi.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
                // A second loopback address keeps answers sent to the sender's address off the
                // simulator's own socket.
                pi.Client.Bind(new IPEndPoint(IPAddress.Parse("127.0.0.2"), SimulatorNetwork.UdpPort));
                var simulator = new IPEndPoint(IPAddress.Loopback, SimulatorNetwork.UdpPort);
                var answers = new List<string>();

                // HELLO goes first and gets no answer, so the first datagram received has to be
                // the scenery.
                foreach (var request in new[] { "HELLO", "GET SCENARIO" })
                {
                    var bytes = Encoding.ASCII.GetBytes(request);
                    pi.Send(bytes, bytes.Length, simulator);
                }
                var receive = pi.ReceiveAsync();
                Assert.True(NetworkTests.RunUntil(() => receive.IsCompleted));
                answers.Add(Encoding.ASCII.GetString(receive.Result.Buffer));
                receive = pi.ReceiveAsync();
                // This polls for up to 30 frames; no second answer may arrive.
                for (var frame = 0; frame < 30 && !receive.IsCompleted; frame++)
                {
                    UnityHost.Frame();
                    System.Threading.Thread.Sleep(5);
                }

                Assert.False(receive.IsCompleted);
                Assert.Equal(new[] { "Testland" }, answers);
            }
        }

        // The exercise's clock counts down the exercise's SESSION_TIME and tells the instructor post, which asks for
        // it, what remains; an exercise without a time limit (SESSION_TIME 0) tells it 0.
        [Fact]
        public void TheSimulatorTellsTheInstructorPostTheExercisesRemainingTime()
        {
            using (var program = new SimulatorProgram())
            {
                var remaining = new List<float>();
                // Both sessions add to one list: [0] and [1] come from the 600 s exercise, [2] and
                // [3] from the 0 s one.
                foreach (var sessionTime in new[] { "600", "0" })
                {
                    program.StartFreePractice(("SESSION_TIME", sessionTime));
                    var pi = program.Join();
                    try
                    {
                        pi.RegisterHandler((short)NetMessageType.SESSIONTIME_RESPONSE, m => remaining.Add(m.ReadMessage<FloatNetMessage>().value));
                        for (var request = 0; request < 2; request++)
                        {
                            // 120 frames are 2 s, so the first answer is about 600 - 2 = 598 and
                            // the second about 2 s less.
                            UnityHost.Run(120);
                            // The count is taken before the send so that the wait is for this
                            // request's answer.
                            var count = remaining.Count;
                            pi.Send((short)NetMessageType.SESSIONTIME_REQUEST, new EmptyNetMessage());
                            Assert.True(NetworkTests.RunUntil(() => remaining.Count == count + 1));
                        }
                    }
                    finally
                    {
                        pi.Shutdown();
                    }
                    // Each exercise is ended and its results accepted before the next one starts.
                    program.SimulationFsm.SendEvent("EndExercise");
                    program.AcceptResults();
                }

                Assert.InRange(remaining[0], 597.5f, 598.5f);
                Assert.InRange(remaining[0] - remaining[1], 1.9f, 2.1f);
                Assert.Equal(new[] { 0f, 0f }, remaining.Skip(2));
            }
        }

        // A net object of the scene (a prop that the scene's creation service spawns, as the scene services spawn
        // theirs) whose transform syncs by itself: the simulator, which has authority over it, sends its transform
        // to the instructor post at its send rate; over one whose authority is a client's it sends nothing.
        [Fact]
        public void ANetObjectOfTheSimulatorSendsAtItsRateWhereItHasAuthority()
        {
            using (var program = new SimulatorProgram())
            {
                program.StartFreePractice();
                var pi = program.Join();
                try
                {
                    var streams = new Dictionary<NetworkInstanceId, int>();
                    // Spawn and var-update messages are taken and dropped; only Rpc messages are
                    // counted.
                    pi.RegisterHandler(MsgType.ObjectSpawn, m => { });
                    pi.RegisterHandler(MsgType.UpdateVars, m => { });
                    pi.RegisterHandler(MsgType.Rpc, m =>
                    {
                        // The Rpc's packed hash comes before the net id.
                        m.reader.ReadPackedUInt32();
                        var netId = m.reader.ReadNetworkId();
                        streams[netId] = (streams.TryGetValue(netId, out var count) ? count : 0) + 1;
                    });
                    // Only after Ready does the server send object traffic to this connection; the
                    // newest server connection belongs to this client.
                    pi.Send(MsgType.Ready, new EmptyNetMessage());
                    Assert.True(NetworkTests.RunUntil(() => NetworkServer.connections.Last().isReady));

                    var props = new List<NetworkIdentity>();
                    // There are two rates on server authority and one prop with client authority,
                    // which must send nothing.
                    foreach (var (rate, clientAuthority) in new[] { (9, false), (20, false), (9, true) })
                    {
                        var prefab = UnityHost.CreatePrefab("Prop" + props.Count);
                        prefab.AddComponent<NetworkIdentity>().localPlayerAuthority = clientAuthority;
                        NetAuthorityBehaviour.AddBehaviour<TransformSync>(prefab).sendRate = rate;
                        program.Scene.Resolve<IGameObjectCreationService>().NetCreate(prefab, go => props.Add(go.GetComponent<NetworkIdentity>()));
                    }
                    Assert.True(NetworkTests.RunUntil(() => streams.Count > 0));
                    // Clearing once traffic has started keeps spawn-time sends out of the
                    // one-second count.
                    streams.Clear();
                    // One second: frames of 1/60 s, each leaving the loopback time to carry what it sent.
                    for (var frame = 0; frame < 60; frame++)
                    {
                        UnityHost.Frame();
                        System.Threading.Thread.Sleep(2);
                    }
                    // A last wait and frame take in what the loopback still held.
                    System.Threading.Thread.Sleep(100);
                    UnityHost.Frame();

                    // Each send is the transform and the end of its stream; the waits between sends end on frames of 1/60 s.
                    var sends = props.Select(p => (streams.TryGetValue(p.netId, out var count) ? count : 0) / 2).ToList();
                    // 1/9 s is 6.7 frames, rounded up to 7, giving 60/7 ≈ 8.6 sends, so 7 to 9.
                    Assert.InRange(sends[0], 7, 9);
                    // 1/20 s is exactly 3 frames, giving 20 sends at most.
                    Assert.InRange(sends[1], 15, 20);
                    Assert.Equal(0, sends[2]);
                }
                finally
                {
                    pi.Shutdown();
                }
            }
        }

        // The instructor post's side (product STPI; the test plays the simulator): its exercise's clock asks the
        // simulator for the remaining time until it gets it, then counts it down; the simulator's end of the exercise
        // fires its SimClosingNetSessionSignal, and the post ends its own and goes back to the simulators' list.
        [Fact]
        public void TheInstructorPostTakesTheSimulatorsTimeAndHearsItClose()
        {
            var port = NetworkTests.FreePort();
            var data = InstructorTests.InstructorData();
            using (var program = new RunningProgram(true, data))
            {
                var network = program.Resolve<INetworkService>();
                try
                {
                    var configuration = program.Resolve<TellaDor.Configuration.IConfiguration>();
                    var requests = 0;
                    // The test listens as the simulator, on a free port.
                    Assert.True(NetworkServer.Listen(port));
                    NetworkServer.RegisterHandler((short)NetMessageType.EXERCISE_PARAMETERS_REQUEST, request =>
                    {
                        var template = configuration.ExerciseTemplatesDB["FreePractice"];
                        NetworkServer.SendToClient(request.conn.connectionId, (short)NetMessageType.EXERCISE_PARAMETERS,
                            new ExerciseParametersNetMessage(new ExerciseConfiguration(template) { Id = "7" }, template.Parameters.ToDictionary(p => p.key, p => p.value)));
                    });
                    NetworkServer.RegisterHandler((short)NetMessageType.SESSIONTIME_REQUEST, request =>
                    {
                        // Only the third request is answered, so the clock has to keep asking
                        // until it gets an answer.
                        if (++requests == 3)
                        {
                            NetworkServer.SendToClient(request.conn.connectionId, (short)NetMessageType.SESSIONTIME_RESPONSE, new FloatNetMessage(250f));
                        }
                    });
                    var fsm = GameObject.Find("STPISimulatorFSM(Clone)").GetComponent<PlayMakerFSM>();
                    Assert.True(UnityHost.RunUntil(() => fsm.ActiveStateName == "Sessions", 60));
                    InstructorTests.PickSimulator(program, port);
                    Assert.True(NetworkTests.RunUntil(() => GameObject.Find(ProductFsms.SimulationFsmName) != null
                        && program.SimulationFsm.ActiveStateName == "Exercise"));

                    var clock = program.Resolve<SMKTimeManager>();
                    // This waits until the answer has come and the clock is counting down from
                    // 250.
                    Assert.True(NetworkTests.RunUntil(() => requests >= 3 && clock.GetRemainingTime() < 250f));
                    UnityHost.Run(60);
                    // One second (60 frames) later, the clock reads about 249.
                    Assert.InRange(clock.GetRemainingTime(), 248.8f, 249.1f);
                    // Once answered, the clock asks no more.
                    Assert.Equal(3, requests);

                    var closing = 0;
                    program.Scene.Resolve<SimClosingNetSessionSignal>().Listen(() => closing++);
                    NetworkServer.SendToAll((short)NetMessageType.SIM_CLOSE_SESSION, new EmptyNetMessage());
                    Assert.True(NetworkTests.RunUntil(() => closing == 1));
                    Assert.True(NetworkTests.RunUntil(() => fsm.ActiveStateName == "Sessions"));
                }
                finally
                {
                    // The client network and the static server are stopped even on failure so that
                    // later tests start with neither running.
                    network.StopNetwork();
                    NetworkServer.Shutdown();
                }
            }
        }

        // The program's start behind the checks, its network on free ports of this machine.
        private sealed class SimulatorProgram : IDisposable
        {
            private readonly RunningProgram program;

            public SimulatorProgram()
            {
                // The ports are set before the program starts so that its network takes them;
                // Dispose puts the defaults back.
                SimulatorNetwork.Port = NetworkTests.FreePort();
                SimulatorNetwork.UdpPort = NetworkTests.FreeUdpPort();
                // This clears the Socrates server's recorded requests so the test sees only its
                // own.
                SMKsocratesCOMDLL.SocratesServer.Reset();
                program = new RunningProgram(true);
            }

            public List<string> Log => program.Log;
            public Zenject.DiContainer Scene => program.Scene;
            public PlayMakerFSM ProductFsm => program.ProductFsm;
            public PlayMakerFSM SimulationFsm => program.SimulationFsm;

            public void AcceptResults()
            {
                program.AcceptResults();
            }

            public void StartFreePractice(params (string Key, string Value)[] changed)
            {
                program.StartFreePractice(changed);
            }

            // The instructor post joins the simulator's session.
            public NetworkClient Join()
            {
                var pi = new NetworkClient();
                pi.Connect("127.0.0.1", SimulatorNetwork.Port);
                Assert.True(NetworkTests.RunUntil(() => pi.isConnected));
                return pi;
            }

            public void Dispose()
            {
                // The program is disposed before the host is reset and the default ports are
                // restored.
                program.Dispose();
                UnityHost.Reset();
                SimulatorNetwork.Port = SimulatorNetwork.DefaultPort;
                SimulatorNetwork.UdpPort = SimulatorNetwork.DefaultUdpPort;
            }
        }
    }
}
