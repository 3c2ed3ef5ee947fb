using System;
using System.IO;
using System.Linq;
using TellaDor.Host;
using TellaDor.Services;
using TellaDor.Services.Replay;
using UnityEngine;
using VehicleDynamics;
using VehiclePhysics;
using VehiclePhysics.Specialized;
using Xunit;
using Device = TellaDor.Tests.InputTests.Device;
using Object = UnityEngine.Object;

namespace TellaDor.Tests
{
    // The recorder and player family beyond ReplayPlaybackTests' dump body, lights, weather and traffic lights: each
    // free practice is recorded, its replay selected from the menu, and the replay seeks to a moment before and after
    // the change that the free practice made.
    public class ReplayFamilyTests
    {
        // Behind the checks, one free practice each, recorded then replayed from the menu:
        // - in MS, the excavator raises its boom: its arm's recorder and player put the replay's copy of the arm as the
        //   free practice had it at each seek;
        // - in ST with the snowplow, the instructor makes it night and the blade's snow particles take their night
        //   material: their recorder keeps it, and the replay's copy of the particles, hung from the blade of the
        //   replay's snowplow (the replay's graphic vehicle, which the environment hands to the deformable snow), takes
        //   the material of each moment.
        [Fact]
        public void BehindTheChecksTheMachinesArmAndTheSnowPlowsParticlesAreReplayed()
        {
            InTemp(() =>
            {
                using (var program = new RunningProgram(true, MachineryTests.ProductData(Mining.Product)))
                {
                    program.StartFreePractice(("VEHICLE_TYPE", Machinery.Excavator));
                    var excavator = program.Scene.Resolve<IVehicleService>().MainVehicle.Dynamics.VehicleBase.GetComponent<ExcavatorControl>();
                    var arm = Object.FindObjectOfType<ExcavatorDescriptor>();
                    UnityHost.Run(120);
                    var lowered = arm.boomAxis.rotation;
                    // The boom joint is set straight to -30° about x, so the boom axis must turn
                    // 30° from where it was.
                    excavator.boomJoint.localRotation = Quaternion.Euler(-30f, 0f, 0f);
                    UnityHost.Run(120);
                    var raised = arm.boomAxis.rotation;
                    // The forward vectors are compared to one decimal place of a degree.
                    Assert.Equal(30f, Vector3.Angle(lowered * Vector3.forward, raised * Vector3.forward), 1);

                    var replay = Replay(program);
                    // Only the replay's copy exists now that the free practice is over, so Single
                    // also proves one copy was made.
                    var copy = Object.FindObjectsOfType<ExcavatorDescriptor>().Single();
                    // GoToIndex takes a fraction of the replay. Of the roughly 240 frames
                    // recorded, 0.1 falls before the raise and 0.95 after it.
                    replay.GoToIndex(0.95f);
                    Assert.Equal(0f, Vector3.Angle(raised * Vector3.forward, copy.boomAxis.forward), 1);
                    replay.GoToIndex(0.1f);
                    Assert.Equal(0f, Vector3.Angle(lowered * Vector3.forward, copy.boomAxis.forward), 1);
                    EndReplay(program);
                }

                using (var program = new RunningProgram(true))
                {
                    program.StartFreePractice(("VEHICLE_TYPE", SceneEnvironment.SnowPlow));
                    var particles = GameObject.Find("BladeSnowParticles(Clone)").GetComponent<Renderer>();
                    UnityHost.Run(60);
                    Assert.Equal("SnowParticlesDay", particles.sharedMaterial.name);
                    Device.Press(RewiredActions.Environment_SetTimeNight);
                    UnityHost.Run(60);
                    Assert.Equal("SnowParticlesNight", particles.sharedMaterial.name);

                    var replay = Replay(program);
                    var copy = Object.FindObjectsOfType<ReplaySnowplowParticleSystemPlayer>().Single();
                    // The copy must hang from the bones of the first snow-plow object on the
                    // replay's graphic vehicle.
                    Assert.Same(replay.GraphicVehicles.Single().GetComponent<SnowPlowDescriptor>().snowPlowObjects[0]._bones, copy.transform.parent);
                    replay.GoToIndex(0.95f);
                    Assert.Equal("SnowParticlesNight", copy.GetComponent<Renderer>().sharedMaterial.name);
                    replay.GoToIndex(0.1f);
                    Assert.Equal("SnowParticlesDay", copy.GetComponent<Renderer>().sharedMaterial.name);
                    EndReplay(program);
                }
            });
        }

        // Behind the checks, in the bus simulator (SB) with the city bus: passengers ride the bus and wait at the first stop,
        // a handicapped one in her wheelchair among them, the bus stops there and they get on; the passengers' recorders
        // (their models' and the wheelchair's transforms, animation, kind and activity) and players put the replay's
        // copies of the passengers and the wheelchair where they were while the bus waited with its doors closed and
        // after they had got on.
        [Fact]
        public void BehindTheChecksTheBusPassengersAreReplayed()
        {
            InTemp(() =>
            {
                using (var program = new RunningProgram(true, PassengersTests.BusProductData()))
                {
                    program.StartFreePractice(("VEHICLE_TYPE", ProductFsms.CityBus));
                    var start = Time.fixedTime;
                    var bus = (MonoBehaviour)program.Scene.Resolve<IVehicleService>().MainVehicle;
                    var stop = GameObject.Find("BusStop1").GetComponent<TellaDor.Services.Passengers.BusStopPassengersDescriptor>();
                    var fsm = PassengersTests.BusStopsFsm();
                    PassengersTests.SeeBusStop(bus, stop);
                    Device.Press(RewiredActions.Passenger_StopRequestedByCommon);
                    Device.Press(RewiredActions.Passenger_UploadRequestedByCommon);
                    Device.Press(RewiredActions.Passenger_UploadRequestedByHandicapped);
                    PassengersTests.EnterBusStop(bus, stop);
                    UnityHost.Run(300);
                    var waiting = PassengerPositions();
                    // Proves that the handicapped passenger's wheelchair is among the positions
                    // compared.
                    Assert.Contains(waiting, p => p.StartsWith("Wheel"));
                    // Fixed time since the start, turned into a seek fraction below. For example,
                    // 8 s waited in a 20 s replay seeks to 0.4.
                    var waited = Time.fixedTime - start;
                    UnityHost.Run(300);
                    Device.Press(RewiredActions.Special_Systems_MainDoor);
                    // After the main door is pressed, the passengers board and the stops' FSM gets
                    // up to 3000 frames to return to "Driving".
                    Assert.True(UnityHost.RunUntil(() => fsm.ActiveStateName == "Driving", 3000));
                    UnityHost.Run(300);
                    var boarded = PassengerPositions();
                    // The positions must have changed, or the two seeks below would prove nothing.
                    Assert.NotEqual(waiting, boarded);

                    var replay = Replay(program);
                    replay.GoToIndex(waited / replay.LastReplayTime);
                    Assert.Equal(waiting, PassengerPositions());
                    replay.GoToIndex(0.99f);
                    Assert.Equal(boarded, PassengerPositions());
                    EndReplay(program);
                }
            });
        }

        // Behind the checks, in ST with the truck: the driver turns the wipers' dial to fast with the key off (the wipers
        // stay still), then turns the key (they wipe fast), then turns the dial off; the wiper manager plays and stops
        // the wipers' animator (whose controller, an asset, enters its "Wipers" state: the test plays it as Unity would);
        // the user vehicle's wipers recorder keeps the speed and the state, and its player gives the replay's animator
        // the speed and the "Animate" of each seek.
        [Fact]
        public void BehindTheChecksTheTrucksWipersAreReplayed()
        {
            InTemp(() =>
            {
                using (var program = new RunningProgram(true))
                {
                    program.StartFreePractice();
                    var start = Time.fixedTime;
                    var animator = Object.FindObjectOfType<WiperDescriptor>().WiperAnimator;
                    var layer = animator.GetLayerIndex("Wipers");
                    Device.Press(RewiredActions.Vehicle_WiperFast);
                    UnityHost.Run(60);
                    Assert.False(animator.GetBool("Animate"));
                    Device.Press(RewiredActions.Vehicle_Key);
                    Assert.True(UnityHost.RunUntil(() => animator.GetBool("Animate"), 60));
                    Assert.Equal(1.5f, animator.speed);
                    // Restarts the "Wipers" state at time 0 on its layer.
                    animator.Play("Wipers", layer, 0f);
                    UnityHost.Run(120);
                    // One second before the dial turns off, well inside the fast-wiping span. For
                    // example, turning it off 6 s in seeks to 5 s.
                    var wiping = Time.fixedTime - start - 1f;
                    Device.Press(RewiredActions.Vehicle_WiperFast);
                    Assert.False(animator.GetBool("Animate"));
                    animator.Play("Idle", layer, 0f);
                    UnityHost.Run(120);

                    var replay = Replay(program);
                    var copy = Object.FindObjectOfType<WiperDescriptor>().GetComponent<Animator>();
                    replay.GoToIndex(wiping / replay.LastReplayTime);
                    Assert.Equal((true, 1.5f), (copy.GetBool("Animate"), copy.speed));
                    replay.GoToIndex(0.99f);
                    // Turning the dial off clears only "Animate"; the speed stays 1.5.
                    Assert.Equal((false, 1.5f), (copy.GetBool("Animate"), copy.speed));
                    EndReplay(program);
                }
            });
        }

        // The positions of the active passengers' models and wheelchairs, after their names' start, rounded to the
        // centimetre and sorted.
        private static string[] PassengerPositions()
        {
            // Only the first five characters of each name are kept ("Wheelchair" becomes "Wheel"),
            // so every name needs at least five or Substring throws. Sorting removes the
            // dependence on the order FindObjectsOfType returns.
            return Object.FindObjectsOfType<TellaDor.Services.Passengers.PassengerDescriptor>().Select(p => p.transform)
                .Concat(Object.FindObjectsOfType<Transform>().Where(t => t.name.StartsWith("Wheelchair")))
                .Select(p => p.name.Substring(0, 5) + p.position.ToString("F2")).OrderBy(p => p).ToArray();
        }

        // Ends the free practice and selects its replay from the menu.
        internal static ISceneReplayService Replay(RunningProgram program)
        {
            program.EndExercise();
            var context = program.Resolve<IContextService>();
            // The compressed replay (.smkrz) is in Temp/, resolved against the current working
            // folder.
            context.SetVariableValue("ReplayFilePath", Path.GetFullPath("Temp/replay_" + context.GetVariableValue<string>("SessionID") + ".smkrz"));
            program.ProductFsm.SendEvent("SelectReplay");
            // GameObject.Find is checked first, so SimulationFsm is read only once its object
            // exists.
            Assert.True(UnityHost.RunUntil(() => GameObject.Find("SimulationFSM") != null && program.SimulationFsm.ActiveStateName == "Replay", 600));
            return program.Scene.Resolve<ISceneReplayService>();
        }

        internal static void EndReplay(RunningProgram program)
        {
            program.SimulationFsm.SendEvent("EndExercise");
            // Up to 1200 frames to get back to the main menu, ready for the next program or test.
            Assert.True(UnityHost.RunUntil(() => program.ProductFsm.ActiveStateName == "MainMenu", 1200));
        }

        // ReplayFileManager decompresses into the folder of the environment variable Temp (set on Windows).
        internal static void InTemp(Action run)
        {
            var previousTemp = Environment.GetEnvironmentVariable("Temp");
            // A fresh folder on each call, so decompressed files from other runs are never picked
            // up.
            Environment.SetEnvironmentVariable("Temp", Directory.CreateTempSubdirectory().FullName);
            try
            {
                run();
            }
            finally
            {
                // Restored even if run throws. A null previous value removes the variable again.
                Environment.SetEnvironmentVariable("Temp", previousTemp);
            }
        }
    }
}
