using System.Collections.Generic;
using System.Linq;
using Rewired;
using TellaDor.Services.EnvironmentService;
using TellaDor.Services.Infraction;
using UnityEngine;
using VehiclePhysics;
using Xunit;
using Device = TellaDor.Tests.InputTests.Device;
using Object = UnityEngine.Object;

namespace TellaDor.Tests
{
    // The infractions of the free practice's truck: the detectors of the Infractions prefab that InfractionInstaller
    // binds, initialized by the infraction service, find their infraction from the truck's state (the driver's
    // throttle and handbrake through the Rewired device, which the truck's input modules write on its bus; what the
    // engine, the physics and the instructor's weather report, set through their stand-ins), and the service counts them.
    public class InfractionTests
    {
        // Behind the checks: each detector finds its infraction, and the service counts it by id and by category and
        // notifies its subscribers.
        [Fact]
        public void BehindTheChecksTheTrucksDetectorsFindTheirInfractionsAndTheServiceCountsThem()
        {
            using (var program = new RunningProgram(true))
            {
                try
                {
                    program.StartFreePractice();
                    // The eleven detectors, the seven infractions that the exercise checks' FSMs judge (ExerciseChecksTests), the four traffic-rule ones and the security distance (TrafficInfractionsTests), the two priority ones (PriorityInfractionsTests), the two of the bus stops (PassengersTests).
                    Assert.Contains("[InfractionService] 27 infraction detectors", program.Log);
                    var infractions = program.Scene.Resolve<IInfractionService>();
                    var environment = program.Scene.Resolve<IEnvironmentService>();
                    var truck = Truck(program);
                    var notified = new List<InfractionId>();
                    infractions.SubscribeAnyInfraction(data => notified.Add(data.Id));
                    // This is a baseline, so security infractions counted before the checks (if
                    // any) stay out of the sum checked below.
                    var security = infractions.Count(Category.Security);
                    // All wheels go on asphalt first, so no wheel starts on another material.
                    OffRoad(truck, 0);
                    UnityHost.Run(10);

                    // The engine runs; the throttle in neutral, then while the gears shift.
                    truck.data.Set(Channel.Vehicle, VehicleData.EngineWorking, 1);
                    Device.SetAxis(RewiredActions.Vehicle_Throttle, 0.5f);
                    UnityHost.Run(30);
                    // First gear while shifting, with the throttle still pressed, gives gear shift
                    // acceleration.
                    truck.data.Set(Channel.Vehicle, VehicleData.GearboxGear, 1);
                    truck.data.Set(Channel.Vehicle, VehicleData.GearboxShifting, 1);
                    UnityHost.Run(30);
                    truck.data.Set(Channel.Vehicle, VehicleData.GearboxShifting, 0);
                    Device.SetAxis(RewiredActions.Vehicle_Throttle, 0f);
                    // Coasting in neutral at 18 km/h for more than a second.
                    truck.data.Set(Channel.Vehicle, VehicleData.GearboxGear, 0);
                    // 18 km/h is 5000 on the bus (see Speed).
                    Speed(truck, 18f);
                    UnityHost.Run(90);
                    // Third gear ends the neutral driving before the roll.
                    truck.data.Set(Channel.Vehicle, VehicleData.GearboxGear, 3);
                    // Rolled 70 degrees, then back on its wheels.
                    truck.transform.rotation = Quaternion.Euler(0f, 90f, 70f);
                    UnityHost.Run(30);
                    truck.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
                    // Three wheels on the grass.
                    OffRoad(truck, 3);
                    UnityHost.Run(10);
                    OffRoad(truck, 0);
                    // Rain at 18 km/h (a road without speed limit here: Testland has no traffic network), then heavy rain.
                    environment.SetModifier(EnvironmentParams.TWeather.RAINY);
                    UnityHost.Run(30);
                    // Heavy rain at the same speed adds the extreme-weather infraction, counted
                    // once across its 30 frames.
                    environment.SetIntensity(EnvironmentParams.TIntensity.HIGH);
                    UnityHost.Run(30);
                    // Stopping ends the weather infractions, and the railway check below needs a
                    // stopped truck.
                    Speed(truck, 0f);
                    // Stopped with the handbrake on: the truck touches a power line, then a railway.
                    var powerLine = Touched(truck, Tags.PowerLine, truck.GetComponent<BoxCollider>());
                    UnityHost.Run(30);
                    // The handbrake goes on only after the power line, which counts without it.
                    Device.SetAxis(RewiredActions.Vehicle_Handbrake, 1f);
                    Touched(truck, Tags.Railway, truck.GetComponent<BoxCollider>());
                    UnityHost.Run(30);

                    // Ten infractions, each notified once and in the order they were committed.
                    Assert.Equal(new[]
                    {
                        InfractionId.FreeAcceleration, InfractionId.GearShiftAcceleration, InfractionId.NeutralGearDriving,
                        InfractionId.Inclination, InfractionId.Overturn, InfractionId.Offroad, InfractionId.SpeedLimitModerateWeather,
                        InfractionId.SpeedLimitExtremeWeather, InfractionId.PowerLineCollisionInfraction, InfractionId.ParkedInRailway
                    }, notified);
                    Assert.Equal(1, infractions.Count(InfractionId.FreeAcceleration));
                    Assert.Equal(1, infractions.Count(InfractionId.SpeedLimitExtremeWeather));
                    // Of the ten, two are efficiency and eight are security.
                    Assert.Equal(2, infractions.Count(Category.Efficiency));
                    Assert.Equal(security + 8, infractions.Count(Category.Security));
                    Assert.Contains("[InfractionService] Infraction ParkedInRailway (Security)", program.Log);
                    Assert.True(powerLine != null);

                    program.EndExercise();
                    // Once the exercise ends, no Infractions component is left in the scene.
                    Assert.Null(Object.FindObjectOfType<Services.Infractions>());
                }
                finally
                {
                    ReInput.Reset();
                }
            }
        }

        // A detector counts an infraction once however long it lasts, and again when it is committed anew, but not
        // a glitch shorter than its filter; a hidden infraction is counted, not notified. The off-road share of a
        // heavy vehicle is more than half of its wheels; a truck has no kickstand, so that detector is off.
        [Fact]
        public void AnInfractionCountsOnceWhileItLastsAndTheOffRoadShareAndKickstandFollowTheVehicle()
        {
            using (var program = new RunningProgram(true))
            {
                try
                {
                    program.StartFreePractice();
                    var infractions = program.Scene.Resolve<IInfractionService>();
                    var truck = Truck(program);
                    var notified = new List<InfractionId>();
                    infractions.SubscribeAnyInfraction(data => notified.Add(data.Id));
                    OffRoad(truck, 0);
                    truck.data.Set(Channel.Vehicle, VehicleData.EngineWorking, 1);

                    // Free acceleration: a glitch of 3 frames, then a second of it, then again while hidden.
                    Throttle(3);
                    // Three frames are shorter than the detector's filter, so nothing is counted.
                    Assert.Equal(0, infractions.Count(InfractionId.FreeAcceleration));
                    Throttle(60);
                    Assert.Equal(1, infractions.Count(InfractionId.FreeAcceleration));
                    infractions.SetDisplayInfractions(false);
                    // A hidden infraction is counted, yet it is missing from the notified list
                    // checked below.
                    Throttle(12);
                    Assert.Equal(2, infractions.Count(InfractionId.FreeAcceleration));
                    Assert.False(infractions.GetDisplayInfractions());
                    infractions.SetDisplayInfractions(true);

                    // Off-road: one wheel of four, two (half), three; two again, three again.
                    var offRoad = infractions.Count(InfractionId.Offroad);
                    // One or two wheels of four are not more than half. Three counts, the repeated
                    // three does not, two ends it, and three counts again: two in all.
                    foreach (var wheels in new[] { 1, 2, 3, 3, 2, 3 })
                    {
                        OffRoad(truck, wheels);
                        // Two frames each, so the detector sees every step.
                        UnityHost.Run(2);
                    }
                    Assert.Equal(offRoad + 2, infractions.Count(InfractionId.Offroad));

                    Assert.False(Object.FindObjectOfType<KickstandInfracction>().enabled);
                    Assert.Equal(new[] { InfractionId.FreeAcceleration, InfractionId.Offroad, InfractionId.Offroad }, notified);
                    program.EndExercise();
                }
                finally
                {
                    ReInput.Reset();
                }
            }
        }

        // The power line counts when the truck's body touches it, not another object nor the truck's sight sphere (a
        // trigger); the railway when the truck is on it stopped with the handbrake on, not while it moves or without
        // the handbrake, and still after the sight sphere (not the body) has left it.
        [Fact]
        public void PowerLineAndRailwayCountOnlyTheTrucksBodyAndAParkedTruck()
        {
            using (var program = new RunningProgram(true))
            {
                try
                {
                    program.StartFreePractice();
                    // The truck is spawned before its colliders are used.
                    program.WaitForSpawn();
                    var infractions = program.Scene.Resolve<IInfractionService>();
                    var truck = Truck(program);
                    var sight = truck.GetComponentInChildren<global::Perception.Awareness.ColliderAwareness>().GetComponent<Collider>();
                    var body = truck.GetComponent<BoxCollider>();

                    // A car beside the truck touches the power line.
                    var other = new GameObject("Car").AddComponent<BoxCollider>();
                    other.transform.position = truck.transform.position + new Vector3(0f, 0f, 8f);
                    var powerLine = Touched(truck, Tags.PowerLine, other);
                    // The sight sphere is a trigger, not the body, so there is no infraction.
                    powerLine.SendMessage("OnTriggerEnter", sight);
                    UnityHost.Run(30);
                    Assert.Equal(0, infractions.Count(InfractionId.PowerLineCollisionInfraction));
                    powerLine.SendMessage("OnTriggerEnter", body);
                    UnityHost.Run(30);
                    Assert.Equal(1, infractions.Count(InfractionId.PowerLineCollisionInfraction));

                    // Moving at 18 km/h with the handbrake on is not parked.
                    Speed(truck, 18f);
                    Device.SetAxis(RewiredActions.Vehicle_Handbrake, 1f);
                    var railway = Touched(truck, Tags.Railway, body);
                    UnityHost.Run(30);
                    // Stopped without the handbrake is still not parked.
                    Speed(truck, 0f);
                    Device.SetAxis(RewiredActions.Vehicle_Handbrake, 0f);
                    UnityHost.Run(30);
                    Assert.Equal(0, infractions.Count(InfractionId.ParkedInRailway));
                    // Only the sight sphere leaves; the body stays on the railway, so stopping
                    // with the handbrake counts.
                    railway.SendMessage("OnTriggerExit", sight);
                    Device.SetAxis(RewiredActions.Vehicle_Handbrake, 1f);
                    UnityHost.Run(30);
                    Assert.Equal(1, infractions.Count(InfractionId.ParkedInRailway));
                    program.EndExercise();
                }
                finally
                {
                    ReInput.Reset();
                }
            }
        }

        // The truck's physics vehicle (VPP's controller, whose data bus the engine stand-in holds).
        private static VPVehicleController Truck(RunningProgram program)
        {
            return ((MonoBehaviour)program.Scene.Resolve<VehicleDynamics.IVehicleService>().MainVehicle).GetComponent<VPVehicleController>();
        }

        // The forward speed, as the engine reports it (m/s x1000).
        private static void Speed(VehicleBase truck, float kilometersPerHour)
        {
            // Worked number: 18 km/h / 3.6 = 5 m/s, times 1000 = 5000. The cast truncates toward
            // zero.
            truck.data.Set(Channel.Vehicle, VehicleData.Speed, (int)(kilometersPerHour / 3.6f * 1000f));
        }

        // The throttle pedal (the Rewired device) pressed for some frames in neutral, then released for 12.
        private static void Throttle(int frames)
        {
            Device.SetAxis(RewiredActions.Vehicle_Throttle, 0.5f);
            UnityHost.Run(frames);
            Device.SetAxis(RewiredActions.Vehicle_Throttle, 0f);
            // The 12 released frames end the infraction, so the next press is a new one.
            UnityHost.Run(12);
        }

        // The ground under the wheels, as the solver reports it: the first ones on grass, the others on Testland's asphalt.
        private static void OffRoad(VehicleBase truck, int wheelsOnGrass)
        {
            // Every wheel is set. A wheelsOnGrass of 0 puts all on asphalt, and a count at or
            // above the wheel total puts all on grass.
            for (var i = 0; i < truck.wheelState.Length; i++)
            {
                // A fresh PhysicMaterial is never the asphalt one, and it stands for grass here.
                truck.wheelState[i].groundMaterial = new GroundMaterial { physicMaterial = i < wheelsOnGrass ? new PhysicMaterial() : Host.InfractionObjects.Asphalt };
            }
        }

        // An object of the scenery with that tag near the truck, as the physics engine reports it: it enters the
        // truck's sight sphere, then the collider touches it.
        private static GameObject Touched(VehicleBase truck, Tags tag, Collider collider)
        {
            var entity = new GameObject(tag.ToString());
            entity.transform.position = truck.transform.position + new Vector3(0f, 0f, 4f);
            entity.AddComponent<MultiTag>().Tags.Add(tag);
            var trigger = entity.AddComponent<BoxCollider>();
            // A trigger collider, so the touches arrive as OnTriggerEnter.
            trigger.isTrigger = true;
            entity.AddComponent<RigidBodyObservable>();
            // Two frames pass between the sight sphere's entry and the touch, so the object is
            // seen before it is touched.
            truck.GetComponentInChildren<global::Perception.Awareness.ColliderAwareness>().gameObject.SendMessage("OnTriggerEnter", trigger);
            UnityHost.Run(2);
            entity.SendMessage("OnTriggerEnter", collider);
            return entity;
        }
    }
}
