using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using TellaDor.Host;
using TellaDor.Services;
using UnityEngine;
using UnityEngine.Networking;
using VehicleDynamics;
using Xunit;

namespace TellaDor.Tests
{
    // A simulator and an instructor post as two programs on this machine, each started behind the checks: the
    // simulator runs in a second process (this assembly's entry point, SecondProgram), the instructor post in the
    // test's. Both run their frames in real time, as the player does, on the NetworkManager prefab's ports set to free
    // ports of this machine and its discovery to the loopback network's broadcast.
    public class TwoProgramsTests
    {
        // The post lists the simulator from its announcements (and not itself), the user picks its button, the post follows its
        // exercise on the student's dashboard (the two programs tell each other their vehicles; ST's dashboard shows the
        // image of the student's truck, from its exercise, MS's machinery panel has none; MS's: the tiles that the
        // wheel loader digs reach the post's sand zone) and, when the simulator ends the exercise, goes back to its simulators' list by itself; the simulator, told that the post left and closed,
        // ends without waiting out its delays; the post follows its next exercise too. Neither log has an unknown message.
        [Theory]
        [InlineData("ST", "STPI", "TP_RigidTruck_icon")]
        [InlineData("MS", "MSPI", null)]
        public void TheInstructorPostFollowsTheSimulatorThatItHearsToTheEnd(string simulatorProduct, string postProduct, string vehicleImage)
        {
            // Set before SecondProgram.Start, which passes these values to the second program.
            SimulatorNetwork.UdpPort = NetworkTests.FreeUdpPort();
            SimulatorNetwork.DiscoveryAddress = LoopbackBroadcast;
            var data = InstructorTests.InstructorData(postProduct);
            var simulator = SecondProgram.Start(simulatorProduct, NetworkTests.FreePort());
            try
            {
                using (var program = new RunningProgram(true, data))
                {
                    var network = program.Resolve<INetworkService>();
                    var fsm = program.ProductFsm;
                    var dug = new List<string>();
                    for (var exercise = 0; exercise < SecondProgram.Exercises; exercise++)
                    {
                        // A new session for each exercise; the simulator's output goes into any
                        // failure message.
                        Assert.True(RunInRealTime(() => simulator.Output().Contains("Simulator: exercise " + exercise + " runs") && network.Sessions.Count > 0, 120), simulator.Output());
                        // The user clicks the simulator's button in the session list.
                        var button = UnityEngine.Object.FindObjectsOfType<HButtonSimulatorSessionAction>().Single();
                        // The button's title is the student name that the second program puts in
                        // its profile.
                        Assert.Equal(("Sessions", SecondProgram.Student), (fsm.ActiveStateName, button.ButtonTitle.text));
                        button.OnPointerClick(null);
                        Assert.True(RunInRealTime(() => GameObject.Find(ProductFsms.SimulationFsmName) != null
                            && program.SimulationFsm.ActiveStateName == "FollowExercise", 60), simulator.Output());
                        // MS has no vehicle-type HUD, so the ?. gives null, as its InlineData
                        // expects.
                        Assert.Equal(vehicleImage, UnityEngine.Object.FindObjectOfType<TellaDor.HUD.HDES_TP_VehicleType>()?.TruckSprite.vehicleImage.sprite.name);
                        if (simulatorProduct == Mining.Product)
                        {
                            var mining = program.Scene.Resolve<IMiningOperationsService>();
                            var zone = mining.GetDeformableMeshController().DeformableMeshZones.Single();
                            // A vertex below 0 means the dig has reached the post.
                            Assert.True(RunInRealTime(() => zone.VertexArray.Cast<float>().Min() < 0f, 60), simulator.Output());
                            // Half a second more before the heights are read; the final check
                            // needs them to match the simulator's printed tile exactly.
                            RunInRealTime(() => false, 0.5);
                            dug.Add(string.Join(" ", mining.GetDeformableMeshesStatus(zone.Id, 0).HeightsArray));
                        }
                        // The post goes back to its list with no click.
                        Assert.True(RunInRealTime(() => fsm.ActiveStateName == "Sessions", 60), simulator.Output());
                    }

                    // In milliseconds: a minute for the second program to exit.
                    Assert.True(simulator.WaitForExit(60000), simulator.Output());
                    var output = simulator.Output();
                    Assert.True(simulator.ExitCode == 0, output);
                    // Each tile the post read must be one that the simulator printed.
                    Assert.All(dug, tile => Assert.Contains("Simulator: tile 0 " + tile, output));
                    Assert.DoesNotContain(program.Log, l => l.StartsWith("Unknown message"));
                    Assert.DoesNotContain("Unknown message", output);
                }
            }
            finally
            {
                // A failed test leaves no simulator running, and the statics go back to their
                // defaults for later tests.
                if (!simulator.HasExited)
                {
                    simulator.Kill();
                }
                SimulatorNetwork.UdpPort = SimulatorNetwork.DefaultUdpPort;
                SimulatorNetwork.DiscoveryAddress = null;
            }
        }

        // The loopback network's broadcast: every program of this machine that listens on the port.
        private const string LoopbackBroadcast = "127.255.255.255";

        // Frames of 1/60 s in real time, as the player runs them, until the condition holds or the seconds pass.
        internal static bool RunInRealTime(Func<bool> condition, double seconds)
        {
            var clock = Stopwatch.StartNew();
            // The condition is checked before each frame; one that already holds returns true with
            // no frame run.
            for (var frame = 1; !condition(); frame++)
            {
                // Checked only between frames; with a condition that stays false this is a plain
                // wait of the given seconds.
                if (clock.Elapsed.TotalSeconds > seconds)
                {
                    return false;
                }
                UnityHost.Frame();
                // Frame n should end at n × DefaultDeltaTime. At 1/60 s, frame 3 done at 0.04 s
                // sleeps 0.05 − 0.04 = 0.01 s; when behind, frames run back to back until they
                // catch up.
                var ahead = frame * UnityHost.DefaultDeltaTime - clock.Elapsed.TotalSeconds;
                if (ahead > 0)
                {
                    Thread.Sleep(TimeSpan.FromSeconds(ahead));
                }
            }
            return true;
        }
    }

    // The second program: `dotnet TellaDor.Tests.dll simulator <data> <port> <udp port> <discovery address>` starts the simulator
    // of the data's product behind the checks and plays its user: the student starts the free practice; once an
    // instructor post follows it (for MS, after the wheel loader's bucket digs the sand zone's first tile), the exercise
    // ends (as its clock ends it) and the results are accepted; twice. Its log goes to its console.
    public static class SecondProgram
    {
        public const string Student = "Alumno Uno";
        public const int Exercises = 2;

        public static int Run(string[] args)
        {
            // Arguments in order: data folder, UNet port, UDP port, discovery address.
            SimulatorNetwork.Port = int.Parse(args[1]);
            SimulatorNetwork.UdpPort = int.Parse(args[2]);
            SimulatorNetwork.DiscoveryAddress = args[3];
            using (var program = new RunningProgram(true, args[0]))
            {
                SMKsocratesCOMDLL.SocratesServer.Profiles["12345678901"] = new Dictionary<string, string> { { "STUDENT_NAME", Student } };
                for (var exercise = 0; exercise < Exercises; exercise++)
                {
                    program.StartFreePractice();
                    // The line the post waits for, written only once the exercise has started.
                    Console.WriteLine("Simulator: exercise " + exercise + " runs");
                    // In UNet connection 0 is the host's own, so this waits for a remote
                    // connection that is ready.
                    Assert.True(TwoProgramsTests.RunInRealTime(() => NetworkServer.connections.Any(c => c != null && c.connectionId != 0 && c.isReady), 120), "No instructor post follows the exercise");
                    TwoProgramsTests.RunInRealTime(() => false, 3);
                    if (JALTALORMonoInstaller.Configuration.ProductModel.ProductRoot == Mining.Product)
                    {
                        var mining = program.Scene.Resolve<IMiningOperationsService>();
                        var zone = mining.GetDeformableMeshController().DeformableMeshZones.Single();
                        var vehicle = program.Scene.Resolve<IVehicleService>().MainVehicle;
                        var manipulator = vehicle.GetComponentInVehicle<SandManipulator>();
                        ((MonoBehaviour)vehicle).transform.position += MiningTerrain.ZonePosition + new Vector3(5f, 0.3f, 5f) - manipulator.transform.position;
                        MiningTerrainTests.Dig(manipulator, zone.ArrayMesh[0].GetComponent<Collider>());
                        // The post's test looks for this exact line.
                        Console.WriteLine("Simulator: tile 0 " + string.Join(" ", mining.GetDeformableMeshesStatus(zone.Id, 0).HeightsArray));
                        TwoProgramsTests.RunInRealTime(() => false, 1);
                    }

                    var post = new List<string>();
                    // Listeners are set before EndExercise, so both notices and their order are
                    // caught.
                    program.Scene.Resolve<PILeavingNetSessionSignal>().Listen(() => post.Add("leaving"));
                    program.Scene.Resolve<PIClosedNetSessionSignal>().Listen(() => post.Add("closed"));
                    var clock = Stopwatch.StartNew();
                    program.SimulationFsm.SendEvent("EndExercise");
                    Assert.True(TwoProgramsTests.RunInRealTime(() => program.ProductFsm.ActiveStateName == "Results", 30));
                    Console.WriteLine("Simulator: the exercise ended in " + clock.Elapsed.TotalSeconds + " s, the post " + string.Join(", ", post));
                    Assert.Equal(new[] { "leaving", "closed" }, post);
                    // Within 10 s: the exercise ends without waiting out its delays.
                    Assert.InRange(clock.Elapsed.TotalSeconds, 0, 10);
                    program.AcceptResults();
                    // Back at the main menu before the next free practice.
                    Assert.True(TwoProgramsTests.RunInRealTime(() => program.ProductFsm.ActiveStateName == "MainMenu", 30));
                }
            }
            return 0;
        }

        // Starts the second program with a copy of the product's data, installed as the simulator is (its session batch
        // beside the data folder), on the UNet port given and the UDP port and discovery address of SimulatorNetwork.
        internal static Process Start(string product, int port)
        {
            var installation = Directory.CreateTempSubdirectory().FullName;
            var data = Path.Combine(installation, "data");
            Directory.Move(TempDataFolder.CopyOfData(product), data);
            File.WriteAllText(Path.Combine(installation, "SessionBatch.bat"), "#!/bin/sh\n");
            File.SetUnixFileMode(Path.Combine(installation, "SessionBatch.bat"), UnixFileMode.UserRead | UnixFileMode.UserWrite | UnixFileMode.UserExecute);
            // DOTNET_HOST_PATH, when set, names the dotnet running the tests; otherwise "dotnet"
            // is taken from PATH.
            var start = new ProcessStartInfo(Environment.GetEnvironmentVariable("DOTNET_HOST_PATH") ?? "dotnet")
            {
                WorkingDirectory = installation,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };
            // ArgumentList quotes each argument on its own, so paths with spaces stay single
            // arguments.
            foreach (var argument in new[] { "exec", typeof(SecondProgram).Assembly.Location, "simulator", data, port.ToString(), SimulatorNetwork.UdpPort.ToString(), SimulatorNetwork.DiscoveryAddress })
            {
                start.ArgumentList.Add(argument);
            }
            var process = new Process { StartInfo = start };
            // Created once per process and found again by Output; the entry goes when the Process
            // is collected.
            var output = Outputs.GetValue(process, p => new StringBuilder());
            DataReceivedEventHandler write = (sender, line) =>
            {
                // Both streams' handlers run on other threads; the lock orders their appends with
                // Output's reads.
                lock (output)
                {
                    output.AppendLine(line.Data);
                }
            };
            process.OutputDataReceived += write;
            process.ErrorDataReceived += write;
            process.Start();
            // Reading both streams keeps the child from blocking on a full pipe; reading can only
            // begin after Start.
            process.BeginOutputReadLine();
            process.BeginErrorReadLine();
            return process;
        }

        // What the second program wrote to its console so far.
        internal static string Output(this Process process)
        {
            var output = Outputs.GetValue(process, p => new StringBuilder());
            // A whole snapshot, never one taken mid-append.
            lock (output)
            {
                return output.ToString();
            }
        }

        private static readonly ConditionalWeakTable<Process, StringBuilder> Outputs = new ConditionalWeakTable<Process, StringBuilder>();
    }
}
