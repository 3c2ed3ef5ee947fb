using System;
using System.Collections.Generic;
using System.Linq;
using Rewired;
using TellaDor.Host;
using TellaDor.Services;
using UnityEngine;
using VehicleDynamics;
using VehiclePhysics;
using Xunit;
using Device = TellaDor.Tests.InputTests.Device;

namespace TellaDor.Tests
{
    // The sounds of the user vehicle behind the checks: the scene audio service initializes the audio managers of the
    // truck (host/AudioPassengers.cs), which post to Wwise (its stand-in logs what is posted) as the truck's state
    // changes, and its horn's FSM plays the horn. What the engine computes (rpm, working, gear, an impact) is set on its
    // data bus, as it would report it.
    public class AudioTests : IDisposable
    {
        public void Dispose()
        {
            // xUnit disposes each instance after its test, passed or failed, so the buttons and
            // axes set here are reset before the next test.
            ReInput.Reset();
        }

        // The product's sound bank loads; the key starts the truck (ignition sound), the running engine plays its sound,
        // the retarder's and the cabin's and sets its rpm; the retarder lever sets the retarder's state, not while the
        // throttle is pressed; an impact on a wooden wall plays the collision of its speed on the wood's switch, a
        // contact with the ground none; the horn sounds while its button is held; the engine's stop plays its sound; the
        // end of the exercise stops what plays.
        [Fact]
        public void TheTrucksAudioManagersPlayItsSoundsAsItsStateChanges()
        {
            using (var program = new RunningProgram(true))
            {
                program.StartFreePractice();
                Assert.Contains(program.Log, l => l.StartsWith("Wwise: LoadBank SMP (bank id "));
                Assert.Contains("GlobalAudioService Sound bank loaded: SMP", program.Log);
                var truck = (MotorVehicle)program.Scene.Resolve<IVehicleService>().MainVehicle.Dynamics;
                var bus = truck.VehicleBase.data;

                var posted = Posted(program, () => { Device.SetButton(RewiredActions.Vehicle_Key, true); UnityHost.Run(5); });
                Assert.Contains("PostEvent Motor_In on RigidTruckModel3D(Clone)", posted);

                posted = Posted(program, () =>
                {
                    // The bus holds integers, and the rpm is set in thousandths: 1400 rpm is 1 400
                    // 000.
                    bus.Set(Channel.Vehicle, VehicleData.EngineRpm, 1400 * 1000);
                    bus.Set(Channel.Vehicle, VehicleData.EngineWorking, 1);
                    // The key is released only after the engine reports working, so the posts
                    // below are the running engine's, not the ignition's.
                    Device.SetButton(RewiredActions.Vehicle_Key, false);
                    UnityHost.Run(2);
                });
                Assert.Equal(new[] { "PostEvent Retarder_On on RigidTruckModel3D(Clone)", "PostEvent Motor_On on RigidTruckModel3D(Clone)", "PostEvent Interior_On on RigidTruckModel3D(Clone)" },
                    posted.Where(l => l.StartsWith("PostEvent")));
                Assert.Contains(posted, l => l.StartsWith("StopPlayingID"));
                // Rpm is the only game parameter that Posted keeps. This is the value the audio
                // manager derives from 1400 rpm.
                Assert.Contains("SetRTPCValue Rpm = 43.589745", posted);

                bus.Set(Channel.Vehicle, VehicleData.GearboxGear, 4);
                posted = Posted(program, () => { Device.SetButton(RewiredActions.Vehicle_Retarder3, true); UnityHost.Run(2); });
                Assert.Contains("SetState Retarder = Position3", posted);
                // Pressing the throttle moves the retarder back to Position0 even though the lever
                // still stands at 3.
                posted = Posted(program, () => { Device.SetAxis(RewiredActions.Vehicle_Throttle, 0.5f); UnityHost.Run(2); });
                Assert.DoesNotContain("SetState Retarder = Position3", posted);
                Assert.Contains("SetState Retarder = Position0", posted);

                var wall = new GameObject("Wall").AddComponent<BoxCollider>();
                wall.gameObject.AddComponent<MultiTag>().AddTag(Tags.Wood_Collider);
                // The wood tag chooses the Wood switch, and the speed chooses the event: 10 gives
                // Collision_Mid and 20 gives Collision_Hard. The switch is always set before the
                // event.
                Assert.Equal(new[] { "SetSwitch Collisions_Materials = Wood on Collision Sound Pivot", "PostEvent Collision_Mid on Collision Sound Pivot" },
                    Posted(program, () => Impact(truck.VehicleBase, wall, 10f)));
                Assert.Equal(new[] { "SetSwitch Collisions_Materials = Wood on Collision Sound Pivot", "PostEvent Collision_Hard on Collision Sound Pivot" },
                    Posted(program, () => Impact(truck.VehicleBase, wall, 20f)));
                var ground = new GameObject("Ground") { layer = VehicleAudio.GroundLayer }.AddComponent<BoxCollider>();
                // A collider on the ground layer posts nothing, not even the switch.
                Assert.Empty(Posted(program, () => Impact(truck.VehicleBase, ground, 10f)));

                Assert.Contains("PostEvent Horn_On on RigidTruckModel3D(Clone)", Posted(program, () => { Device.SetButton(RewiredActions.Vehicle_Horn, true); UnityHost.Run(3); }));
                Assert.Contains(Posted(program, () => { Device.SetButton(RewiredActions.Vehicle_Horn, false); UnityHost.Run(3); }), l => l.StartsWith("StopPlayingID"));

                posted = Posted(program, () =>
                {
                    bus.Set(Channel.Vehicle, VehicleData.EngineRpm, 0);
                    bus.Set(Channel.Vehicle, VehicleData.EngineWorking, 0);
                    UnityHost.Run(2);
                });
                // Interior_Off is posted on Audio(Clone), not on the truck like Interior_On.
                Assert.Equal(new[] { "PostEvent Motor_Off on RigidTruckModel3D(Clone)", "PostEvent Interior_Off on Audio(Clone)" }, posted.Where(l => l.StartsWith("PostEvent")));

                posted = Posted(program, program.EndExercise);
                Assert.Contains(posted, l => l.StartsWith("StopPlayingID"));
            }
        }

        // What VPP reports of an impact at that speed against that collider.
        private static void Impact(VehicleBase vehicle, Collider collider, float speed)
        {
            // The collider and the velocity are set before onImpact, because it reads them. The
            // speed lies on the local z axis.
            vehicle.lastContactedCollider = collider;
            vehicle.localImpactVelocity = new Vector3(0f, 0f, speed);
            vehicle.onImpact();
        }

        // What the Wwise stand-in logs while act runs (without the game parameters set every frame, but the rpm).
        private static List<string> Posted(RunningProgram program, Action act)
        {
            // Only lines logged after this index, that is during act, are returned.
            var start = program.Log.Count;
            act();
            return program.Log.Skip(start).Where(l => l.StartsWith("Wwise: ")).Select(l => l.Substring("Wwise: ".Length))
                .Where(l => !l.StartsWith("SetRTPCValue") || l.StartsWith("SetRTPCValue Rpm")).Select(l => System.Text.RegularExpressions.Regex.Replace(l, @" \(playing id \d+\)$", "")).ToList();
        }
    }
}
