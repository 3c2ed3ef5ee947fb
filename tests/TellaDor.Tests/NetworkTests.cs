using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using TellaDor.Services;
using TellaDor.Services.Network.Messages;
using UnityEngine;
using UnityEngine.Networking;
using Xunit;

namespace TellaDor.Tests
{
    // The network message service on the client side (the instructor post): NetworkMessageService over SimNetworkManager, connected in process to a UNet server that plays the simulator.
    public class NetworkTests
    {
        [Fact]
        public void ClientReceivesTypedMessagesAndTheExerciseConfigurationItAsksFor()
        {
            using (var program = new RunningProgram())
            {
                var network = program.Resolve<INetworkService>();
                var messages = program.Resolve<INetworkMessageService>();
                var configuration = program.Resolve<TellaDor.Configuration.IConfiguration>();
                // A loopback port picked by the system. It is released again so the UNet server
                // can listen on it.
                var port = FreePort();
                try
                {
                    Assert.True(NetworkServer.Listen(port));
                    // The handler is registered before the client connects, so the client's
                    // request finds it.
                    NetworkServer.RegisterHandler((short)NetMessageType.EXERCISE_PARAMETERS_REQUEST, request =>
                    {
                        var exercise = new ExerciseConfiguration(configuration.ExerciseTemplatesDB["FreePractice"]) { Id = "7", Title = "Free practice", Description = "-" };
                        var parameters = new Dictionary<string, string> { { "WEATHER_TYPE", "RAIN" } };
                        NetworkServer.SendToClient(request.conn.connectionId, (short)NetMessageType.EXERCISE_PARAMETERS, new ExerciseParametersNetMessage(exercise, parameters));
                    });
                    network.SetSimulationAddress("127.0.0.1", port.ToString());
                    network.StartNetwork(NETWORK_MODE.CLIENT);
                    // Wait for both sides: the client's connection and an entry in the server's
                    // connection list. Sending earlier could reach no one.
                    Assert.True(RunUntil(() => network.Connection != null && NetworkServer.connections.Any(c => c != null)));

                    var received = new List<int>();
                    // The handler is registered before the server sends, so the 42 is not lost.
                    messages.RegisterClientMessageHandler<IntNetMessage>(NetMessageType.PI_SPAWNDISTANCE, m => received.Add(((IntNetMessage)m).value));
                    NetworkServer.SendToAll((short)NetMessageType.PI_SPAWNDISTANCE, new IntNetMessage(42));
                    Assert.True(RunUntil(() => received.Count == 1));
                    Assert.Equal(42, received[0]);

                    IExerciseConfiguration exerciseReceived = null;
                    Dictionary<string, string> parametersReceived = null;
                    messages.RequestExerciseConfiguration((exercise, parameters) => { exerciseReceived = exercise; parametersReceived = parameters; });
                    Assert.True(RunUntil(() => exerciseReceived != null));
                    Assert.Equal(("FreePractice", "7", "Free practice"), (exerciseReceived.ExerciseTemplate.Id, exerciseReceived.Id, exerciseReceived.Title));
                    Assert.Equal("RAIN", parametersReceived["WEATHER_TYPE"]);
                    Assert.True(network.IsClientReady);
                }
                finally
                {
                    // NetworkServer is static. The client and server are stopped even when an
                    // assertion fails, so a later test can listen again.
                    network.StopNetwork();
                    NetworkServer.Shutdown();
                }
            }
        }

        [Fact]
        public void ErrorFromTheSimulatorRaisesNetErrorAndTheConfigurationPopup()
        {
            using (var program = new RunningProgram())
            {
                var network = program.Resolve<INetworkService>();
                var messages = program.Resolve<INetworkMessageService>();
                var port = FreePort();
                try
                {
                    Assert.True(NetworkServer.Listen(port));
                    network.SetSimulationAddress("127.0.0.1", port.ToString());
                    network.StartNetwork(NETWORK_MODE.CLIENT);
                    Assert.True(RunUntil(() => network.Connection != null && NetworkServer.connections.Any(c => c != null)));
                    NetError? error = null;
                    messages.onNetError += e => error = e;

                    NetworkServer.SendToAll((short)NetMessageType.ERROR, new ErrorNetMessage(NetError.BREAKDOWN));

                    Assert.True(RunUntil(() => error != null));
                    Assert.Equal(NetError.BREAKDOWN, error);
                    // The configuration popup shows up in the log as its title and text keys.
                    Assert.Contains(program.Log, l => l.Contains("hud_not_available_title: hud_configuration_not_available"));
                }
                finally
                {
                    network.StopNetwork();
                    NetworkServer.Shutdown();
                }
            }
        }

        // Messages cross a loopback socket on background threads: frames run until the condition holds, for up to 10 s.
        internal static bool RunUntil(System.Func<bool> condition)
        {
            var clock = System.Diagnostics.Stopwatch.StartNew();
            // Returns false if the condition still fails after 10 s. It is checked once more after
            // the loop, so a condition met on the last frame still counts.
            while (!condition() && clock.Elapsed.TotalSeconds < 10)
            {
                UnityHost.Frame();
                // Sleeping 1 ms gives the socket's background threads time to deliver between
                // frames.
                System.Threading.Thread.Sleep(1);
            }
            return condition();
        }

        internal static int FreePort()
        {
            // Port 0 lets the system choose a free port. It is read from the bound endpoint.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        internal static int FreeUdpPort()
        {
            // The UDP socket is disposed on return, which frees the port it was given.
            using (var udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
            {
                return ((IPEndPoint)udp.Client.LocalEndPoint).Port;
            }
        }
    }
}
