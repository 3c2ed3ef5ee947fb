using System;
using System.Collections.Generic;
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
        // instructor post as an error, and not to the simulator's own user.
        [Fact]
        public void TheInstructorPostGetsTheExerciseTheTruckAndTheErrorsOfTheSimulator()
        {
            using (var program = new SimulatorProgram())
            {
                program.StartFreePractice(("WEATHER_TYPE", "RAINY"), ("DAYTIME", "NIGHT"));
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
                    pi.Send((short)NetMessageType.VEHICLE_INFO, new MotorVehicleInitNetMessage(NetworkInstanceId.Invalid, NetworkInstanceId.Invalid, "INSTRUCTOR_CAR", 0, new List<Id>()));
                    Assert.True(NetworkTests.RunUntil(() => vehicles.Count == 1));
                    Assert.Equal("RIGID_TRUCK", vehicles[0].MenuKey);
                    Assert.Contains(Id.ClutchBroken, vehicles[0].VehicleBreakdownsList);

                    var errors = new List<NetError>();
                    pi.RegisterHandler((short)NetMessageType.ERROR, m => errors.Add(m.ReadMessage<ErrorNetMessage>().errorId));
                    Device.Press(RewiredActions.Breakdown_Break_Clutch);
                    Assert.True(NetworkTests.RunUntil(() => errors.Count == 1));
                    UnityHost.Run(10);
                    Assert.Equal(new[] { NetError.BREAKDOWN }, errors);
                    Assert.DoesNotContain(program.Log, l => l.Contains("hud_configuration_not_available"));
                }
                finally
                {
                    pi.Shutdown();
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
                var pi = (NetworkClient)null;
                try
                {
                    foreach (var instructor in new[] { "leaves and closes", "leaves", "silent" })
                    {
                        program.StartFreePractice();
                        pi = program.Join();
                        var signals = new List<string>();
                        program.Scene.Resolve<PILeavingNetSessionSignal>().Listen(() => signals.Add("leaving"));
                        program.Scene.Resolve<PIClosedNetSessionSignal>().Listen(() => signals.Add("closed"));
                        var closing = 0;
                        pi.RegisterHandler((short)NetMessageType.SIM_CLOSE_SESSION, m => closing++);

                        var start = Time.time;
                        program.SimulationFsm.SendEvent("EndExercise");
                        Assert.True(NetworkTests.RunUntil(() => closing == 1));
                        if (instructor != "silent")
                        {
                            pi.Send((short)NetMessageType.OnEvaluationFinished, new EmptyNetMessage());
                        }
                        if (instructor == "leaves and closes")
                        {
                            UnityHost.Run(60);
                            pi.Send((short)NetMessageType.ST_RESTART_SCN, new EmptyNetMessage());
                        }
                        Assert.True(NetworkTests.RunUntil(() => program.ProductFsm.ActiveStateName == "MainMenu"));
                        var waited = Time.time - start;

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
                pi.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
                pi.Client.Bind(new IPEndPoint(IPAddress.Parse("127.0.0.2"), SimulatorNetwork.UdpPort));
                var simulator = new IPEndPoint(IPAddress.Loopback, SimulatorNetwork.UdpPort);
                var answers = new List<string>();

                foreach (var request in new[] { "HELLO", "GET SCENARIO" })
                {
                    var bytes = Encoding.ASCII.GetBytes(request);
                    pi.Send(bytes, bytes.Length, simulator);
                }
                var receive = pi.ReceiveAsync();
                Assert.True(NetworkTests.RunUntil(() => receive.IsCompleted));
                answers.Add(Encoding.ASCII.GetString(receive.Result.Buffer));
                receive = pi.ReceiveAsync();
                for (var frame = 0; frame < 30 && !receive.IsCompleted; frame++)
                {
                    UnityHost.Frame();
                    System.Threading.Thread.Sleep(5);
                }

                Assert.False(receive.IsCompleted);
                Assert.Equal(new[] { "Testland" }, answers);
            }
        }

        // The program's start behind the checks, its network on free ports of this machine.
        private sealed class SimulatorProgram : IDisposable
        {
            private readonly RunningProgram program;

            public SimulatorProgram()
            {
                SimulatorNetwork.Port = NetworkTests.FreePort();
                SimulatorNetwork.UdpPort = FreeUdpPort();
                SMKsocratesCOMDLL.SocratesServer.Reset();
                program = new RunningProgram(true);
            }

            public List<string> Log => program.Log;
            public Zenject.DiContainer Scene => program.Scene;
            public PlayMakerFSM ProductFsm => program.ProductFsm;
            public PlayMakerFSM SimulationFsm => program.SimulationFsm;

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
                program.Dispose();
                UnityHost.Reset();
                SimulatorNetwork.Port = SimulatorNetwork.DefaultPort;
                SimulatorNetwork.UdpPort = SimulatorNetwork.DefaultUdpPort;
            }

            private static int FreeUdpPort()
            {
                using (var udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
                {
                    return ((IPEndPoint)udp.Client.LocalEndPoint).Port;
                }
            }
        }
    }
}
