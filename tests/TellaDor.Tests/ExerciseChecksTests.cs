using System;
using System.Linq;
using HutongGames.PlayMaker;
using Perception.Awareness;
using Rewired;
using TellaDor.Host;
using TellaDor.PlayMaker.Actions;
using TellaDor.Services;
using TellaDor.Services.Infraction;
using UnityEngine;
using VehicleDynamics;
using VehiclePhysics;
using Xunit;
using Device = TellaDor.Tests.InputTests.Device;

namespace TellaDor.Tests
{
    // The exercise checks (host/ExerciseChecks.cs) behind the checks: the sensor FSMs of the exercise's prefab, and the
    // infraction FSMs of the Infractions prefab, whose infractions the infraction service counts. The engine's part (the
    // speed it reports on its data bus, the body it moves, the trigger contacts of its physics) is played by the test.
    public class ExerciseChecksTests : IDisposable
    {
        public void Dispose()
        {
            // Buttons and axes set on the test device would stay set otherwise; each test starts
            // from a reset input.
            ReInput.Reset();
        }

        // The vehicle's sensors store what the truck's parts read (the engine started with the key, the throttle, the
        // dipped beams that the night needs, an impact that the engine reports) and follow its events: an engine failure,
        // any other breakdown (which is not the engine's), the repair, a respawn; a clutch failure, refused on an
        // automatic gearbox, is no breakdown. The environment's sensors find a heavy rain.
        [Fact]
        public void TheSensorFsmsStoreTheTrucksValuesAndFollowItsEvents()
        {
            using (var program = new RunningProgram(true))
            {
                // The gearbox is automatic, so the clutch failure below is refused. Heavy rain at
                // night gives the environment's sensors and the lights-needed value something to
                // find.
                program.StartFreePractice(("WEATHER_TYPE", "RAINY"), ("WEATHER_INTENSITY", "HIGH"), ("DAYTIME", "NIGHT"), ("TRANSMISSION_TYPE", "AUTOMATIC"));
                var exercise = GameObject.Find("STFreePracticeFSM(Clone)").GetComponents<PlayMakerFSM>();
                var sensors = exercise.Single(f => f.FsmName == ProductFsms.VehicleSensorsFsmName);
                Assert.Equal("HeavyRain", exercise.Single(f => f.FsmName == ProductFsms.EnvironmentSensorsFsmName).ActiveStateName);
                var vehicleBase = ((MotorVehicle)program.Scene.Resolve<IVehicleService>().MainVehicle.Dynamics).VehicleBase;
                var bus = vehicleBase.data;

                // The key is held for three frames to start the engine.
                Device.SetButton(RewiredActions.Vehicle_Key, true);
                UnityHost.Run(3);
                Device.SetButton(RewiredActions.Vehicle_Key, false);
                // The data bus takes thousandths: 1400 rpm is set as 1,400,000 and 20 m/s as
                // 20,000.
                bus.Set(Channel.Vehicle, VehicleData.EngineRpm, 1400 * 1000);
                bus.Set(Channel.Vehicle, VehicleData.EngineWorking, 1);
                bus.Set(Channel.Vehicle, VehicleData.Speed, 20 * 1000);
                Device.SetAxis(RewiredActions.Vehicle_Throttle, 0.5f);
                Device.SetButton(RewiredActions.Lights_Dipped_Beam_Headlights, true);
                UnityHost.Run(2);
                // The Driving state's actions hold the stored values; Value picks each action by
                // its type.
                var values = sensors.Fsm.States.Single(s => s.Name == "Driving").Actions;
                Assert.False(Value<OnCollision>(values).Collision.Value);
                // The engine's impact callback, as a collision would report it.
                vehicleBase.onImpact();
                Assert.True(Value<OnCollision>(values).Collision.Value);
                // 20 m/s reads as 72 km/h (20 × 3.6). GetSpeedInMeterPerSeconds's speedInKmPerHour
                // holds the 20 m/s.
                Assert.Equal((72f, 20f), (Value<GetSpeed>(values).speedInKmPerHour.Value, Value<GetSpeedInMeterPerSeconds>(values).speedInKmPerHour.Value));
                Assert.Equal((1400f, 600f), (Value<GetRpm>(values).AngularSpeedInRpm.Value, Value<GetIDLErpm>(values).AngularSpeedInRpm.Value));
                Assert.Equal((true, false, true, true), (Value<IsEngineWorking>(values).EngineWorking.Value, Value<IsStalledMotor>(values).IsStalled.Value,
                    Value<IsAutomaticGearboxAction>(values).IsAutomaticGearbox.Value, Value<IsNeutralGearActive>(values).NeutralGear.Value));
                Assert.Equal((false, 0.5f), (Value<IsABus>(values).IsBus.Value, Value<GetInputAxisStatus>(values).status.Value));
                Assert.Equal((true, true), (Value<GetDayTimeLightsNeeded>(values).LightsNeeded.Value, Value<AreDrivingLightsOn>(values).LightsOn.Value));
                Assert.False(Value<IsBrokenDown>(values).BrokenDown.Value);

                Device.Press(RewiredActions.Breakdown_Break_Motor);
                Assert.Equal("EngineFailure", sensors.ActiveStateName);
                Assert.True(Value<IsBrokenDown>(values).BrokenDown.Value);
                Device.Press(RewiredActions.Breakdown_FixAll);
                Assert.Equal("Driving", sensors.ActiveStateName);
                // Refused on the automatic gearbox, the clutch failure leaves the sensors in
                // Driving.
                Device.Press(RewiredActions.Breakdown_Break_Clutch);
                Assert.Equal("Driving", sensors.ActiveStateName);
                Device.Press(RewiredActions.Breakdown_Wheel_Puncture);
                Assert.Equal("BrokenDown", sensors.ActiveStateName);
                Device.Press(RewiredActions.Breakdown_FixAll);
                Assert.Equal("Driving", sensors.ActiveStateName);

                // Respawn at point 1: the sensors wait in Respawning until it is done.
                program.Scene.Resolve<IVehicleSpawnerService>().RequestSpawnAt(1);
                Assert.Equal("Respawning", sensors.ActiveStateName);
                Assert.True(UnityHost.RunUntil(() => sensors.ActiveStateName == "Driving", 60));
            }
        }

        // In Cityland, the truck too slow for the road is told once until it speeds up; moving to the bus lane is a
        // lane change without the blinker and the use of a reserved lane, which ends when it is back (another lane
        // change); a cyclist passed at speed within 1.5 m (its 0.5 m taken off) is an infraction, one passed below 10 km/h is not;
        // lane changes with the blinker held are none; respawned against the lane, it drives in the opposite direction.
        [Fact]
        public void TheTrafficRuleChecksReportTheTrucksInfractionsInCityland()
        {
            using (var program = new RunningProgram(true))
            {
                program.StartFreePractice(("SCENARIO", ExerciseChecks.Cityland));
                var vehicle = program.Scene.Resolve<IVehicleService>().MainVehicle;
                var truck = ((MonoBehaviour)vehicle).transform;
                var bus = ((MotorVehicle)vehicle.Dynamics).VehicleBase.data;
                var infractions = program.Scene.Resolve<IInfractionService>();
                var traffic = program.Scene.Resolve<ITrafficService>();
                // The truck starts in lane 0, with a 50 km/h limit.
                Assert.Equal((0, 50f), (traffic.CurrentLaneInfo().Id, traffic.GetUserLaneSpeed()));

                // 3 m/s is 10.8 km/h, and two seconds of it are told only once.
                Drive(truck, bus, new Vector3(3f, 0f, 0f), 1f);
                Drive(truck, bus, new Vector3(3f, 0f, 0f), 1f);
                Assert.Equal(1, infractions.Count(InfractionId.TooSlow));
                // 10 m/s (36 km/h) ends the slowness; slowing again is a second infraction.
                Drive(truck, bus, new Vector3(10f, 0f, 0f), 1f);
                Drive(truck, bus, new Vector3(3f, 0f, 0f), 1f);
                Assert.Equal(2, infractions.Count(InfractionId.TooSlow));

                // One lane width sideways in one second is the move to lane 1, the bus lane,
                // without the blinker.
                Drive(truck, bus, new Vector3(10f, 0f, ExerciseChecks.LaneWidth), 1f);
                // Five seconds are spent in the reserved lane before the counts are read.
                Drive(truck, bus, new Vector3(10f, 0f, 0f), 5f);
                Assert.Equal(1, traffic.CurrentLaneInfo().Id);
                Assert.Equal((1, 1), (infractions.Count(InfractionId.LaneChange), infractions.Count(InfractionId.DrivingLaneReserved)));
                // Going back to lane 0 is a second lane change; the use of the reserved lane ends
                // and its check goes back to keeping.
                Drive(truck, bus, new Vector3(10f, 0f, -ExerciseChecks.LaneWidth), 1f);
                Drive(truck, bus, new Vector3(10f, 0f, 0f), 3f);
                Assert.Equal(0, traffic.CurrentLaneInfo().Id);
                Assert.Equal((2, 1), (infractions.Count(InfractionId.LaneChange), infractions.Count(InfractionId.DrivingLaneReserved)));
                Assert.Equal("Keeping", Fsm(InfractionId.DrivingLaneReserved, "Check").ActiveStateName);

                // The cyclist ahead, 2 m right of the truck's axis, seen by the truck's sight trigger, first below 10 km/h.
                var cyclist = GameObject.Find("Cyclist");
                // The trigger contact is sent by hand, as the physics would send it.
                truck.GetComponentInChildren<ColliderAwareness>().gameObject.SendMessage("OnTriggerEnter", cyclist.GetComponent<Collider>());
                // At 2 m/s (7.2 km/h), below 10 km/h, there is no infraction; 0.5 s is 30 frames.
                Drive(truck, bus, new Vector3(2f, 0f, 0f), 0.5f);
                Assert.Equal(0, infractions.Count(InfractionId.RespectCyclist));
                // Passing at 10 m/s (36 km/h): 2 m less the cyclist's 0.5 m is 1.5 m, at the
                // limit, and it counts.
                Drive(truck, bus, new Vector3(10f, 0f, 0f), 0.5f);
                Assert.Equal(1, infractions.Count(InfractionId.RespectCyclist));

                // The left blinker switched on while the lane change's check still tells the last change, held as it
                // watches again and through a change to the bus lane; then the right one held before and through the
                // change back: neither is an infraction.
                var laneChange = Fsm(InfractionId.LaneChange, "Check");
                // The check is still Infringing from the change back to lane 0.
                Assert.Equal("Infringing", laneChange.ActiveStateName);
                Device.SetButton(RewiredActions.Lights_Turn_Left_Signal, true);
                // The check gets up to 300 frames to return to Watch while the blinker is held.
                Assert.True(UnityHost.RunUntil(() => laneChange.ActiveStateName == "Watch", 300));
                Drive(truck, bus, new Vector3(10f, 0f, ExerciseChecks.LaneWidth), 1f);
                Drive(truck, bus, new Vector3(10f, 0f, 0f), 6f);
                Device.SetButton(RewiredActions.Lights_Turn_Left_Signal, false);
                Device.SetButton(RewiredActions.Lights_Turn_Right_Signal, true);
                // The right blinker is held for a second before the change back.
                Drive(truck, bus, new Vector3(10f, 0f, 0f), 1f);
                Drive(truck, bus, new Vector3(10f, 0f, -ExerciseChecks.LaneWidth), 1f);
                Drive(truck, bus, new Vector3(10f, 0f, 0f), 6f);
                Device.SetButton(RewiredActions.Lights_Turn_Right_Signal, false);
                Assert.Equal(0, traffic.CurrentLaneInfo().Id);
                // Lane changes stay at 2, and the second use of the bus lane brings the reserved
                // lane count to 2.
                Assert.Equal((2, 2), (infractions.Count(InfractionId.LaneChange), infractions.Count(InfractionId.DrivingLaneReserved)));

                Assert.Equal(0, infractions.Count(InfractionId.DrivingInOppositeDirection));
                program.Scene.Resolve<IVehicleSpawnerService>().RequestSpawnAt(1);
                // After the respawn, moving backwards along x is against the lane.
                Drive(truck, bus, new Vector3(-10f, 0f, 0f), 1f);
                Assert.True(vehicle.PerceptionController.IsDrivingInOppositeDirection);
                Assert.Equal(1, infractions.Count(InfractionId.DrivingInOppositeDirection));
                Assert.Contains("[InfractionService] Infraction DrivingInOppositeDirection (Norma)", program.Log);
            }
        }

        // The snowplow in Cityland: spreading salt at speed without the emergency and the rotating lights is an
        // infraction, told again once the lights are no longer both on; its blade, lowered with the blade control on,
        // over an expansion joint is an infraction, raised it is not.
        [Fact]
        public void TheSnowplowChecksReportSaltWithoutLightsAndTheBladeOnAnExpansionJoint()
        {
            using (var program = new RunningProgram(true))
            {
                program.StartFreePractice(("SCENARIO", ExerciseChecks.Cityland), ("VEHICLE_TYPE", SceneEnvironment.SnowPlow));
                var vehicle = program.Scene.Resolve<IVehicleService>().MainVehicle;
                var bus = ((MotorVehicle)vehicle.Dynamics).VehicleBase.data;
                var plow = vehicle.Dynamics.GetInteriorComponent<ISnowPlow>();
                var infractions = program.Scene.Resolve<IInfractionService>();
                // 10 m/s keeps the snowplow at speed, where salt spreading is checked.
                bus.Set(Channel.Vehicle, VehicleData.Speed, 10 * 1000);

                Device.SetButton(RewiredActions.Lights_Emergency_Lights, true);
                Device.SetButton(RewiredActions.Lights_RotaryLights, true);
                // Press toggles the salt control on; a level of 0.5 gives a spread rate of 5.
                Device.Press(RewiredActions.SnowPlow_Salt_Control);
                Device.SetAxis(RewiredActions.SnowPlow_Salt_Spreader_Level, 0.5f);
                UnityHost.Run(5);
                Assert.Equal((true, 5f), (plow.SaltSpreader.IsOn, plow.SaltSpreader.SpreadRate));
                Assert.Equal(0, infractions.Count(InfractionId.SpreadSaltWithoutEmergencyLights));
                // With the emergency lights off, the infraction is told once.
                Device.SetButton(RewiredActions.Lights_Emergency_Lights, false);
                UnityHost.Run(5);
                Assert.Equal(1, infractions.Count(InfractionId.SpreadSaltWithoutEmergencyLights));
                // With the rotary lights off as well, there is no second infraction while the
                // first still holds.
                Device.SetButton(RewiredActions.Lights_RotaryLights, false);
                UnityHost.Run(5);
                Assert.Equal(1, infractions.Count(InfractionId.SpreadSaltWithoutEmergencyLights));
                // Salt is turned off and both lights back on, which re-arms the check: turning
                // salt on with the rotary lights off again is a second infraction.
                Device.Press(RewiredActions.SnowPlow_Salt_Control);
                Device.SetButton(RewiredActions.Lights_Emergency_Lights, true);
                Device.SetButton(RewiredActions.Lights_RotaryLights, true);
                UnityHost.Run(5);
                Device.Press(RewiredActions.SnowPlow_Salt_Control);
                Device.SetButton(RewiredActions.Lights_RotaryLights, false);
                UnityHost.Run(5);
                Assert.Equal(2, infractions.Count(InfractionId.SpreadSaltWithoutEmergencyLights));

                // The joint seen by the snowplow's sight trigger, then touched by its body, with the blade up.
                var joint = GameObject.Find("ExpansionJoint");
                // The vehicle's own collider, which the joint's trigger is told has entered it.
                var body = ((MonoBehaviour)vehicle).GetComponent<Collider>();
                ((MonoBehaviour)vehicle).GetComponentInChildren<ColliderAwareness>().gameObject.SendMessage("OnTriggerEnter", joint.GetComponent<Collider>());
                UnityHost.Run(2);
                joint.SendMessage("OnTriggerEnter", body);
                UnityHost.Run(2);
                Assert.True(vehicle.PerceptionController.HasExpansionJointEntities);
                Assert.Equal(0, infractions.Count(InfractionId.HittingExpansionJoints));
                // Without the blade control, the blade stays up.
                Device.SetButton(RewiredActions.SnowPlow_Blade_Down, true);
                UnityHost.Run(10);
                Assert.Equal((0.5f, 0), (plow.Lift, infractions.Count(InfractionId.HittingExpansionJoints)));
                // With the blade control on, the held down button lowers the blade to -0.1 over
                // the joint: one infraction.
                Device.Press(RewiredActions.SnowPlow_Blade_Control);
                UnityHost.Run(10);
                Device.SetButton(RewiredActions.SnowPlow_Blade_Down, false);
                Assert.Equal(-0.1f, plow.Lift);
                Assert.Equal(1, infractions.Count(InfractionId.HittingExpansionJoints));
            }
        }

        /// <summary>
        /// Single: the state must hold exactly one action of that type.
        /// </summary>
        private static T Value<T>(FsmStateAction[] actions)
        {
            return actions.OfType<T>().Single();
        }

        // The FSM of that infraction's child of the Infractions prefab.
        private static PlayMakerFSM Fsm(InfractionId id, string name)
        {
            // The child is found by the infraction's enum name.
            return GameObject.Find(id.ToString()).GetComponents<PlayMakerFSM>().Single(f => f.FsmName == name);
        }

        // What the engine does while the truck drives at that velocity (m/s) for that time: reports the speed on its data
        // bus and moves the body.
        private static void Drive(Transform truck, DataBus bus, Vector3 velocity, float seconds)
        {
            // The bus takes thousandths of m/s of the whole velocity: (10, 0, 0) is set as 10,000,
            // and a lane change's sideways part adds to it.
            bus.Set(Channel.Vehicle, VehicleData.Speed, (int)(velocity.magnitude * 1000f));
            // The loop runs 60 frames per second of test time, so 0.5 s is 30 frames; a fraction
            // rounds up to a whole frame.
            for (var frame = 0; frame < seconds * 60f; frame++)
            {
                // Each frame the body moves by a sixtieth of the velocity before the frame runs
                // the checks.
                truck.position += velocity / 60f;
                UnityHost.Frame();
            }
        }
    }
}
