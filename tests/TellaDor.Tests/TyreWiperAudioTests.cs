using System;
using System.Collections.Generic;
using System.Linq;
using Rewired;
using TellaDor.Host;
using UnityEngine;
using VehicleDynamics;
using VehiclePhysics;
using Xunit;
using Device = TellaDor.Tests.InputTests.Device;

namespace TellaDor.Tests
{
    // The truck's tyre and wiper sounds behind the checks (host/TyreWiperAudio.cs): the skid audio manager plays the
    // rolling sound of the ground that VPP reports under the wheels and the skid while they slip; the wipers' audio
    // manager plays the wipers at the speed of the wiper dial while the key is in.
    public class TyreWiperAudioTests : IDisposable
    {
        public void Dispose()
        {
            // xUnit builds and disposes one instance per test, so every test in this class ends
            // with the device reset.
            ReInput.Reset();
        }

        // At its spawn point the truck rolls on Testland's asphalt; on grass the rolling sound of grass replaces it; the
        // wheels slipping play the skid, on asphalt the rolling sound of asphalt and, no longer slipping, the skid's end.
        // The wiper dial turned while the key is out sounds nothing; the key in, the slow wipers sound, the fast ones at
        // their speed, and the dial back at none stops them. Without wind the wind's sound stays at its least intensity.
        [Fact]
        public void TheTrucksTyresAndWipersSoundAsItsStateChanges()
        {
            using (var program = new RunningProgram(true))
            {
                program.StartFreePractice();
                program.WaitForSpawn();
                var wheels = ((MotorVehicle)program.Scene.Resolve<IVehicleService>().MainVehicle.Dynamics).VehicleBase.wheelState;
                // Without wind, one frame logs one value: 0.5, the bottom of the 0.5..1 range that
                // the drag is scaled to.
                Assert.Equal(new[] { "0.5" }, Wind(program, () => UnityHost.Run(1)));

                // StopPlayingID lines carry playing ids that change from run to run. Only their
                // presence is checked; the other lines are compared in order.
                var posted = Posted(program, () => Ground(wheels, TyreWiperAudio.Grass, 0f));
                Assert.Equal(new[] { "SetSwitch Skid_Off = Skid_Off_Earth on Skid Sound Position", "SetSwitch Skid_Surface = Skid_Grass on Skid Sound Position",
                        "SetSwitch Rolling = Grass on RigidTruckModel3D(Clone)", "PostEvent Rolling_On on RigidTruckModel3D(Clone)" },
                    posted.Where(l => !l.StartsWith("StopPlayingID")));
                Assert.Contains(posted, l => l.StartsWith("StopPlayingID"));
                // Slipping on grass posts only the skid's start. The rolling sound is already
                // grass and is not posted again.
                Assert.Equal(new[] { "PostEvent Skid_On on Skid Sound Position" }, Posted(program, () => Ground(wheels, TyreWiperAudio.Grass, 5f)));
                posted = Posted(program, () => Ground(wheels, InfractionObjects.Asphalt, 0f));
                Assert.Contains("SetSwitch Rolling = Asphalt on RigidTruckModel3D(Clone)", posted);
                Assert.Contains(posted, l => l.StartsWith("StopPlayingID"));
                // Back on asphalt without slip, the rolling sound restarts before the skid's end
                // is posted.
                Assert.Equal(new[] { "PostEvent Rolling_On on RigidTruckModel3D(Clone)", "PostEvent Skid_Off on Skid Sound Position" }, posted.Where(l => l.StartsWith("PostEvent")));

                // This press leaves the dial on slow. With the key out nothing sounds, and the key
                // turned in below posts that slow speed.
                Assert.Empty(Posted(program, () => Device.Press(RewiredActions.Vehicle_WiperSlow)));
                // The key is held for five frames and then released, as a driver turns it to
                // start.
                posted = Posted(program, () => { Device.SetButton(RewiredActions.Vehicle_Key, true); UnityHost.Run(5); Device.SetButton(RewiredActions.Vehicle_Key, false); UnityHost.Run(5); });
                Assert.Contains("SetSwitch Wiper_Washer = Velocity_1 on RigidTruckModel3D(Clone)", posted);
                Assert.Contains("PostEvent Wiper_Washer_On on RigidTruckModel3D(Clone)", posted);
                posted = Posted(program, () => Device.Press(RewiredActions.Vehicle_WiperFast));
                // The fast speed is the first line, and the slow speed is not set again.
                Assert.Equal("SetSwitch Wiper_Washer = Velocity_3 on RigidTruckModel3D(Clone)", posted.First());
                Assert.DoesNotContain("SetSwitch Wiper_Washer = Velocity_1 on RigidTruckModel3D(Clone)", posted);
                Assert.Contains("PostEvent Wiper_Washer_On on RigidTruckModel3D(Clone)", posted);
                // A second press of fast brings the dial back to none: the wipers only stop.
                posted = Posted(program, () => Device.Press(RewiredActions.Vehicle_WiperFast));
                Assert.DoesNotContain(posted, l => l.StartsWith("PostEvent") || l.StartsWith("SetSwitch"));
                Assert.Contains(posted, l => l.StartsWith("StopPlayingID"));
                // Once stopped, the wipers post nothing over further frames.
                Assert.Empty(Posted(program, () => UnityHost.Run(3)));
            }
        }

        // A free practice with a moderate wind: its sound starts on the moderate switch at no intensity; the wind's drag on
        // the truck sets its intensity (the drag force over the moderate wind's range); the environment's strong wind
        // stops it and starts the strong one; no wind stops it and plays nothing.
        [Fact]
        public void TheWindSoundsAsItDragsTheTruck()
        {
            using (var program = new RunningProgram(true))
            {
                // The log count is taken before the practice starts, so the wind's start at spawn
                // lies in the checked range.
                var start = program.Log.Count;
                program.StartFreePractice(("WIND_INTENSITY", "MODERATE"));
                Assert.Contains("Wwise: SetSwitch Wind = Mid_Wind on WindAudio", program.Log.Skip(start));
                Assert.Contains(program.Log.Skip(start), l => l.StartsWith("Wwise: PostEvent Wind_On on WindAudio"));
                var truck = (MotorVehicle)program.Scene.Resolve<IVehicleService>().MainVehicle.Dynamics;
                var drag = truck.GetInteriorComponent<IDragForce>();
                var wind = ((TellaDor.Services.PhysicEnvironmentService)program.Scene.Resolve<TellaDor.Services.IPhysicEnvironmentService>()).WindManager;

                // 20 m/s of wind against the truck's forward direction, so it drags the truck
                // head-on.
                wind.mainVelocity = -truck.VehicleBase.transform.forward * 20f;
                var posted = Wind(program, () => UnityHost.Run(3));
                Assert.True(drag.ForceMagnitude > 0f);
                // The drag is scaled from 0..15000 onto 0.5..1: a drag of 7500 gives 0.75. The
                // last frame's value is parsed invariantly, since the log writes it with a dot.
                Assert.Equal(MathUtils.Scale(drag.ForceMagnitude, 0, 15000f, 0.5f, 1), float.Parse(posted.Last(), System.Globalization.CultureInfo.InvariantCulture), 3);

                var environment = program.Scene.Resolve<TellaDor.Services.EnvironmentService.IEnvironmentService>();
                posted = Posted(program, () => { environment.SetWindIntensity(TellaDor.Services.EnvironmentService.EnvironmentParams.TIntensity.HIGH); UnityHost.Run(2); });
                // The running wind sound is stopped before the strong one's switch is set.
                Assert.StartsWith("StopPlayingID", posted.First());
                Assert.Contains("SetSwitch Wind = High_Wind on WindAudio", posted);
                Assert.Contains("PostEvent Wind_On on WindAudio", posted);
                posted = Posted(program, () => { environment.SetWindIntensity(TellaDor.Services.EnvironmentService.EnvironmentParams.TIntensity.NONE); UnityHost.Run(2); });
                Assert.StartsWith("StopPlayingID", posted.First());
                // No wind leaves only the stop, with no switch or event naming Wind.
                Assert.DoesNotContain(posted, l => l.Contains("Wind"));
            }
        }

        // The wind's intensities that the Wwise stand-in logs while act runs.
        private static List<string> Wind(RunningProgram program, Action act)
        {
            var start = program.Log.Count;
            act();
            // The value ends at the first space, since the logged line goes on after it.
            return program.Log.Skip(start).Where(l => l.StartsWith("Wwise: SetRTPCValue Wind = ")).Select(l => l.Substring("Wwise: SetRTPCValue Wind = ".Length).Split(' ')[0]).ToList();
        }

        // What VPP reports of the wheels: all on that ground, slipping that much under their load.
        private static void Ground(VehicleBase.WheelState[] wheels, PhysicMaterial ground, float slip)
        {
            foreach (var wheel in wheels)
            {
                wheel.grounded = true;
                // Each wheel gets its own GroundMaterial holding only the physic material that the
                // audio compares.
                wheel.groundMaterial = new GroundMaterial { physicMaterial = ground };
                wheel.combinedTireSlip = slip;
                wheel.normalizedLoad = 1f;
            }
            // Four frames let the audio managers read the new wheel state before the log is read.
            UnityHost.Run(4);
        }

        // What the Wwise stand-in logs while act runs (without the game parameters set every frame).
        private static List<string> Posted(RunningProgram program, Action act)
        {
            var start = program.Log.Count;
            act();
            // Game parameter lines, the engine's Motor_ events and the trailing playing id are
            // dropped, so the lines compare equal from run to run.
            return program.Log.Skip(start).Where(l => l.StartsWith("Wwise: ") && !l.StartsWith("Wwise: SetRTPCValue")).Select(l => l.Substring("Wwise: ".Length))
                .Where(l => !l.StartsWith("PostEvent Motor_")).Select(l => System.Text.RegularExpressions.Regex.Replace(l, @" \(playing id \d+\)$", "")).ToList();
        }
    }
}
