using System;
using Rewired;
using TellaDor.Services;
using Assets.platform.traffic.Core.iTS.Simple_Car_Physics.Scripts;
using TellaDor.Host;
using TellaDor.Services.Infraction;
using UnityEngine;
using VehicleDynamics;
using VehiclePhysics;
using Xunit;
using Device = TellaDor.Tests.InputTests.Device;

namespace TellaDor.Tests
{
    // The traffic-rule infractions (host/TrafficInfractions.cs) behind the checks, in Cityland, the truck driven along
    // the right lane as in TrafficTests (the engine's moves and speed set by the test): its perception's priority sensor
    // tells the stop sign, the traffic light and the reserved nodes ahead, and the checks' FSMs judge them.
    public class TrafficInfractionsTests
    {
        // The stop sign at x = 300: stopping before it is no infraction; back at x = 200 and through it at 30 km/h, one.
        [Fact]
        public void RunningTheStopSignIsAnInfractionStoppingBeforeItIsNot()
        {
            using (var program = new RunningProgram(true))
            {
                program.StartFreePractice(("SCENARIO", ExerciseChecks.Cityland));
                var infractions = program.Scene.Resolve<IInfractionService>();
                var truck = Truck(program);

                // Stopped at x = 270, short of the sign at 300, for 10 runs before driving
                // through.
                Speed(truck, 30f);
                DriveTo(truck, 270f);
                Speed(truck, 0f);
                UnityHost.Run(10);
                Speed(truck, 30f);
                DriveTo(truck, 320f);
                Assert.Equal(0, infractions.Count(InfractionId.ToRunAStop));

                // Back before the sign; driving on at the 30 km/h still set crosses it without a
                // stop.
                truck.transform.position = new Vector3(200f, 0f, 0f);
                UnityHost.Run(2);
                DriveTo(truck, 320f);
                Assert.Equal(1, infractions.Count(InfractionId.ToRunAStop));
                Assert.Contains("[InfractionService] Infraction ToRunAStop (Norma)", program.Log);
            }
        }

        // The traffic light at x = 250, red as the truck comes: stopped until it turns green, then through, no
        // infraction; back before it, and through it on red at 30 km/h, one.
        [Fact]
        public void RunningTheRedLightIsAnInfractionWaitingForGreenIsNot()
        {
            using (var program = new RunningProgram(true))
            {
                program.StartFreePractice(("SCENARIO", ExerciseChecks.Cityland));
                var infractions = program.Scene.Resolve<IInfractionService>();
                var truck = Truck(program);
                var light = GameObject.Find("TrafficLight").GetComponent<TSTrafficLight>();

                Speed(truck, 30f);
                DriveTo(truck, 190f);
                // The truck waits at x = 190 until the light is red, so it reaches the light at
                // 250 on red.
                Assert.True(UnityHost.RunUntil(() => light.currentLight.lightType == TSTrafficLight.LightType.Red, 500));
                // x = 220 is still before the light, where the truck stands until green.
                DriveTo(truck, 220f);
                Speed(truck, 0f);
                Assert.True(UnityHost.RunUntil(() => light.currentLight.lightType == TSTrafficLight.LightType.Green, 500));
                UnityHost.Run(2);
                Speed(truck, 30f);
                DriveTo(truck, 260f);
                Assert.Equal(0, infractions.Count(InfractionId.ToRunARedLight));

                // Back before the light, waiting for the next red, then through it at the 30 km/h
                // set earlier.
                truck.transform.position = new Vector3(190f, 0f, 0f);
                UnityHost.Run(2);
                Assert.True(UnityHost.RunUntil(() => light.currentLight.lightType == TSTrafficLight.LightType.Red, 500));
                DriveTo(truck, 260f);
                Assert.Equal(1, infractions.Count(InfractionId.ToRunARedLight));
            }
        }

        // The nodes at x = 120 and 130 reserved by a traffic car and a pedestrian (as iTS's AI reserves the points
        // ahead of it): stepping on each is one infraction of its kind; the nodes that none reserved are none.
        [Fact]
        public void SteppingOnANodeThatACarOrAPedestrianReservedIsAnInfraction()
        {
            using (var program = new RunningProgram(true))
            {
                program.StartFreePractice(("SCENARIO", ExerciseChecks.Cityland));
                var infractions = program.Scene.Resolve<IInfractionService>();
                var truck = Truck(program);
                var lane = UnityEngine.Object.FindObjectOfType<TSMainManager>().lanes[0];
                // Found with inactive objects included (true), so a traffic car that isn't active
                // can still reserve the node.
                lane.points[17].carwhoReserved = GameObject.Find("TrafficCarsContainer").GetComponentInChildren<JALTALORTrafficAI>(true);
                var pedestrian = new GameObject("PedestrianAI").AddComponent<TSTrafficAI>();
                // The reserving AI's vehicle type picks the infraction: pedestrians give the
                // pedestrian-crossing kind.
                pedestrian.myVehicleType = TSLaneInfo.VehicleType.Pedestrians;
                lane.points[18].carwhoReserved = pedestrian;

                Speed(truck, 30f);
                DriveTo(truck, 110f);
                // At x = 110 neither reserved node has been reached.
                Assert.Equal((0, 0), (infractions.Count(InfractionId.PriorityNoRespected), infractions.Count(InfractionId.PriorityNoRespectedInPedestrianCrossing)));
                DriveTo(truck, 200f);
                Assert.Equal((1, 1), (infractions.Count(InfractionId.PriorityNoRespected), infractions.Count(InfractionId.PriorityNoRespectedInPedestrianCrossing)));
            }
        }

        // The instructor's accident 50 m ahead of the truck: 20 m away it keeps its distance, closer than 6 m it is an
        // infraction; by the cyclist (a bike, not a standing vehicle) nothing; the broken car 100 m further, a second.
        [Fact]
        public void ComingCloserThanTheSecurityDistanceToAStandingVehicleIsAnInfraction()
        {
            using (var program = new RunningProgram(true))
            {
                try
                {
                    program.StartFreePractice(("SCENARIO", ExerciseChecks.Cityland));
                    var infractions = program.Scene.Resolve<IInfractionService>();
                    var truck = Truck(program);

                    Device.Press(PIMessageId.PI_ACCIDENT);
                    Speed(truck, 10f);
                    DriveTo(truck, 30f);
                    // The trigger entries are sent directly so the truck's perception knows both
                    // the accident and the cyclist.
                    Seen(truck, "Accident(Clone)");
                    Seen(truck, "Cyclist");
                    UnityHost.Run(20);
                    Assert.Equal(0, infractions.Count(InfractionId.OperatorsSecurityDistance));
                    DriveTo(truck, 42f);
                    UnityHost.Run(20);
                    Assert.Equal(1, infractions.Count(InfractionId.OperatorsSecurityDistance));
                    DriveTo(truck, 100f);
                    UnityHost.Run(20);
                    // Still one after driving past the accident and the cyclist: the accident
                    // counts once and the cyclist never.
                    Assert.Equal(1, infractions.Count(InfractionId.OperatorsSecurityDistance));

                    Device.Press(PIMessageId.PI_TRAFFICOBSTACLEEASY);
                    Device.Press(PIMessageId.PI_BROKENCAR);
                    DriveTo(truck, 193f);
                    Seen(truck, "BrokenCar(Clone)");
                    UnityHost.Run(20);
                    Assert.Equal(2, infractions.Count(InfractionId.OperatorsSecurityDistance));
                }
                finally
                {
                    // Reset in finally so the pressed instructor messages and input states don't
                    // carry into later tests.
                    ReInput.Reset();
                }
            }
        }

        // LOGSIM's forklift (its AGX Infractions prefab): forks lifted 1 m with the lever and moving at 1 m/s, empty (no
        // force on the lift constraint), no infraction; loaded (a ton on the lift, as AGX would report it, weighed once the
        // lift is steady) but standing,
        // none; loaded and moving, one.
        [Fact]
        public void MovingTheForkliftWhileLiftingALoadIsAnInfraction()
        {
            using (var program = new RunningProgram(true, MachineryTests.ProductData(LogSim.Product)))
            {
                try
                {
                    program.StartFreePractice();
                    var infractions = program.Scene.Resolve<IInfractionService>();
                    var chassis = GameObject.Find("Chassis").GetComponent<AGXUnity.RigidBody>().Native;
                    var lift = (agx.Constraint1DOF)GameObject.Find("LiftConstraint").GetComponent<AGXUnity.Constraint>().Native;
                    Device.SetButton(RewiredActions.Vehicle_Key1, true);
                    UnityHost.Run(2);
                    Device.SetAxis(RewiredActions.LogSim_Lift, 0.5f);
                    // Angle 1.0 is the forks lifted 1 m; with no force on the lift it counts as
                    // empty.
                    lift.Angle = 1.0;
                    chassis.setVelocity(new agx.Vec3(1.0, 0.0, 0.0));
                    UnityHost.Run(60);
                    Assert.Equal(0, infractions.Count(InfractionId.ForkliftOperationsWithCargo));

                    chassis.setVelocity(new agx.Vec3(0.0, 0.0, 0.0));
                    // 1000 × g newtons upward, the weight of a 1000 kg load as AGX would report
                    // it.
                    lift.LastForce[0] = new agx.Vec3(0.0, 1000.0 * agx.agxSWIG.GRAVITY_ACCELERATION, 0.0);
                    // The lifter weighs what it holds once its lift has been steady for 250 ms (real time).
                    lift.CurrentSpeed = 0.15;
                    // The lift moves for two runs and then stops, so there is a moment from which
                    // it is steady.
                    UnityHost.Run(2);
                    lift.CurrentSpeed = 0.0;
                    UnityHost.Run(2);
                    // The 300 ms sleep exceeds the 250 ms of real time the lift must stay steady;
                    // host runs alone don't pass that time.
                    System.Threading.Thread.Sleep(300);
                    UnityHost.Run(60);
                    Assert.Equal(0, infractions.Count(InfractionId.ForkliftOperationsWithCargo));
                    chassis.setVelocity(new agx.Vec3(1.0, 0.0, 0.0));
                    UnityHost.Run(10);
                    Assert.Equal(1, infractions.Count(InfractionId.ForkliftOperationsWithCargo));
                }
                finally
                {
                    ReInput.Reset();
                }
            }
        }

        // What comes within the truck's sight (the physics' trigger contact with its sight sphere).
        private static void Seen(MonoBehaviour truck, string name)
        {
            // The message goes to the object holding ColliderAwareness, as the physics' trigger
            // entry would.
            truck.GetComponentInChildren<global::Perception.Awareness.ColliderAwareness>().gameObject.SendMessage("OnTriggerEnter", GameObject.Find(name).GetComponent<Collider>());
        }

        internal static MonoBehaviour Truck(RunningProgram program)
        {
            return (MonoBehaviour)program.Scene.Resolve<IVehicleService>().MainVehicle;
        }

        // The forward speed, as the engine reports it (m/s x1000).
        internal static void Speed(MonoBehaviour truck, float kilometersPerHour)
        {
            // For example, 30 km/h is 30 / 3.6 = 8.333 m/s, set as 8333 after the int cast drops
            // the fraction.
            truck.GetComponent<VPVehicleController>().data.Set(Channel.Vehicle, VehicleData.Speed, (int)(kilometersPerHour / 3.6f * 1000f));
        }

        // Drives the truck along the right lane to x, 5 m every two frames (the engine's moves).
        internal static void DriveTo(MonoBehaviour truck, float x)
        {
            var transform = truck.transform;
            // Only moves forward along x; a truck already at or past x doesn't move and only gets
            // the final run.
            while (transform.position.x < x)
            {
                // Math.Min keeps the last step from passing x: from 270 to 320, ten 5 m steps end
                // exactly on 320.
                transform.position = new Vector3(Mathf.Min(x, transform.position.x + 5f), transform.position.y, transform.position.z);
                UnityHost.Run(2);
            }
            // One more run after arriving so the checks judge the final position.
            UnityHost.Run(1);
        }
    }
}
