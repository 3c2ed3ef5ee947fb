using Rewired;
using TellaDor.Host;
using TellaDor.Services.Infraction;
using UnityEngine;
using VehicleDynamics;
using Xunit;
using Device = TellaDor.Tests.InputTests.Device;

namespace TellaDor.Tests
{
    // The priority infractions (host/PriorityInfractions.cs) behind the checks, in Cityland, the truck driven along the
    // right lane as in TrafficInfractionsTests: its perception's priority sensor tells the ambulance behind it and the
    // lights ahead, and the checks' FSMs judge them.
    public class PriorityInfractionsTests
    {
        // The instructor's ambulance 30 m behind the truck (the check's default 200 m, its threshold left 0): moved aside
        // to the other lane, the truck lets it pass, no infraction; back in the ambulance's lane and kept there for the
        // time to let it pass, one.
        [Fact]
        public void KeepingAnEmergencyVehicleBehindIsAnInfractionMovingAsideIsNot()
        {
            // The using block disposes the program, and the finally resets Rewired input, so a
            // failed assertion leaves no key held for the next test.
            using (var program = new RunningProgram(true))
            {
                try
                {
                    program.StartFreePractice(("SCENARIO", ExerciseChecks.Cityland));
                    var infractions = program.Scene.Resolve<IInfractionService>();
                    var truck = TrafficInfractionsTests.Truck(program);
                    var perception = program.Scene.Resolve<IVehicleService>().MainVehicle.PerceptionController;
                    UnityHost.Run(10);

                    Device.Press(PIMessageId.PI_EMCYCAR);
                    Assert.True(UnityHost.RunUntil(() => perception.HasEmergencyVehicleBehind, 5));
                    // At z = 4 the truck is in the other lane, so the sensor loses the ambulance;
                    // the sensor gets up to 200 frames to notice.
                    truck.transform.position = new Vector3(0f, 0f, 4f);
                    Assert.True(UnityHost.RunUntil(() => !perception.HasEmergencyVehicleBehind, 200));
                    // The priority time in frames, at 60 frames per second; with the truck aside
                    // for the whole time, the check must still count nothing.
                    UnityHost.Run((int)(ProductFsms.EmergencyPriorityTime * 60f));
                    Assert.Equal(0, infractions.Count(InfractionId.ObstructionToEmergencyVehicles));

                    truck.transform.position = new Vector3(0f, 0f, 0f);
                    Assert.True(UnityHost.RunUntil(() => perception.HasEmergencyVehicleBehind, 5));
                    // Ten frames past the priority time, so the check's time has fully run out
                    // while the ambulance is still behind.
                    UnityHost.Run((int)(ProductFsms.EmergencyPriorityTime * 60f) + 10);
                    Assert.Equal(1, infractions.Count(InfractionId.ObstructionToEmergencyVehicles));
                    Assert.Contains("[InfractionService] Infraction ObstructionToEmergencyVehicles (Norma)", program.Log);
                }
                finally
                {
                    ReInput.Reset();
                }
            }
        }

        // The traffic light at x = 250 run on red is no railway's; the level crossing's light at x = 350 run on red is,
        // and no plain red light's.
        [Fact]
        public void RunningTheLevelCrossingOnRedIsARailwayInfractionAPlainRedLightIsNot()
        {
            using (var program = new RunningProgram(true))
            {
                program.StartFreePractice(("SCENARIO", ExerciseChecks.Cityland));
                var infractions = program.Scene.Resolve<IInfractionService>();
                var truck = TrafficInfractionsTests.Truck(program);
                var light = GameObject.Find("TrafficLight").GetComponent<TSTrafficLight>();
                var crossing = GameObject.Find("LevelCrossingLight").GetComponent<TSTrafficLight>();

                // At 30, the truck can stop short of each light and still reach the next point
                // within the frames given.
                TrafficInfractionsTests.Speed(truck, 30f);
                TrafficInfractionsTests.DriveTo(truck, 190f);
                // At x = 190 the truck is short of the light at 250 and waits up to 500 frames for
                // its red before driving through.
                Assert.True(UnityHost.RunUntil(() => light.currentLight.lightType == TSTrafficLight.LightType.Red, 500));
                TrafficInfractionsTests.DriveTo(truck, 270f);
                Assert.Equal((1, 0), (infractions.Count(InfractionId.ToRunARedLight), infractions.Count(InfractionId.ToRunARailway)));
                // The red light's check watches again after its infraction's 5 s.
                UnityHost.Run(300);

                TrafficInfractionsTests.DriveTo(truck, 320f);
                // At x = 320 the truck is short of the crossing at 350; the crossing's cycle gets
                // up to 1000 frames to turn red.
                Assert.True(UnityHost.RunUntil(() => crossing.currentLight.lightType == TSTrafficLight.LightType.Red, 1000));
                TrafficInfractionsTests.DriveTo(truck, 370f);
                Assert.Equal((1, 1), (infractions.Count(InfractionId.ToRunARedLight), infractions.Count(InfractionId.ToRunARailway)));
                Assert.Contains("[InfractionService] Infraction ToRunARailway (Norma)", program.Log);
            }
        }
    }
}
