using System;
using System.Linq;
using AGXUnity;
using Assets.platform.traffic.Core.iTS.Simple_Car_Physics.Scripts;
using Perception.Stimulus;
using Rewired;
using TellaDor.Host;
using TellaDor.Services;
using UnityEngine;
using VehicleDynamics;
using Xunit;
using Device = TellaDor.Tests.InputTests.Device;

namespace TellaDor.Tests
{
    // The traffic (host/Traffic.cs) behind the checks, in Cityland: the traffic cars that the traffic service's spawner
    // keeps around the truck, their AI, the traffic lights and the level crossing, the crossing entities and the
    // instructor's traffic events. iTS holds no driving AI and there is no physics solver: what the engine does (a car's
    // or the truck's moves, the contacts of a car's sensor, the wheels' speed) is played by the test.
    public class TrafficTests : IDisposable
    {
        public void Dispose()
        {
            // xUnit disposes this class after each test, so Rewired's input is reset and no button
            // pressed in one test carries into the next.
            ReInput.Reset();
        }

        // The traffic cars, parked or on the road.
        private static JALTALORTrafficAI[] Cars()
        {
            // Parked cars are inactive; the true also finds those, so the result always holds all
            // Traffic.Cars cars.
            return GameObject.Find("TrafficCarsContainer").GetComponentsInChildren<JALTALORTrafficAI>(true);
        }

        private static TSLaneInfo[] Lanes()
        {
            // A navigation's currentLane indexes this array.
            return UnityEngine.Object.FindObjectOfType<TSMainManager>().lanes;
        }

        // Cityland's traffic cars at full intensity, on their lanes: the traffic service places one at its lane's start;
        // iTS runs its AI each physics step and its navigation follows it along the lane; on a clear road it drives; another traffic car or the user vehicle in its
        // sensor stops it for that step, something else there (the cyclist) does not; paused it brakes until resumed;
        // before the traffic light it waits on red and goes on green; its wheels turn with their colliders.
        [Fact]
        public void TheTrafficCarsDriveTheirLanesAndStopForCarsThePlayerAndRedLights()
        {
            using (var program = new RunningProgram(true))
            {
                program.StartFreePractice(("SCENARIO", ExerciseChecks.Cityland), ("TRAFFIC_INTENSITY", "1.00"));
                Assert.True(UnityHost.RunUntil(() => Cars().Count(c => c.gameObject.activeSelf) == Traffic.Cars, 10));
                // A car of the Medium kind, the one the checks drive. Any other car is the one put
                // in its sensor.
                var car = Cars().First(c => c.myVehicleType == TSLaneInfo.VehicleType.Medium);
                var other = Cars().First(c => c != car);
                var navigation = car.GetComponent<TSNavigation>();
                // The -1 values are never sent by the AI (brake and throttle are 0 or 1 here), so
                // no command yet never matches a check.
                var command = (Brake: -1f, Throttle: -1f);
                car.OnUpdateAI += (steering, brake, throttle) => command = (brake, throttle);

                // Lane 0 starts at x = -50. Its points lie 10 m apart, so point k is at x = -50 +
                // 10 k (points 17 and 18 are at 120 and 130 in the nodes' check).
                program.Scene.Resolve<ITrafficService>().SpawnTrafficEntity(car, 0);
                Assert.Equal((new Vector3(-50f, 0f, 0f), 0, 0), (car.transform.position, navigation.currentLane, navigation.currentWaypoint));
                // Moved by hand as the engine would. The navigation finds the nearest point ahead:
                // x = 100 is point 15.
                car.transform.position = new Vector3(102f, 0f, 0f);
                Assert.True(UnityHost.RunUntil(() => command == (0f, 1f), 3));
                Assert.Equal(15, navigation.currentWaypoint);

                var player = program.Scene.Resolve<IVehicleService>().MainVehicle.Model3D.GetComponentInChildren<EncapsulateColliderUtility>();
                foreach (var inSensor in new[] { other.GetComponent<Collider>(), player.GetComponent<Collider>() })
                {
                    // The sensor's contact is played for one physics step only, so the car brakes
                    // for that step and then drives again.
                    car.gameObject.SendMessage("OnTriggerStay", inSensor);
                    Assert.True(UnityHost.RunUntil(() => command == (1f, 0f), 3));
                    Assert.True(UnityHost.RunUntil(() => command == (0f, 1f), 3));
                }
                // The cyclist is in the sensor, but the car keeps its throttle. A fixed run is
                // used because nothing should change.
                car.gameObject.SendMessage("OnTriggerStay", GameObject.Find("Cyclist").GetComponent<Collider>());
                UnityHost.Run(3);
                Assert.Equal((0f, 1f), command);

                // Paused, the AI keeps braking every step, not just for one step as with a
                // contact.
                car.Pause();
                UnityHost.Run(3);
                Assert.Equal((1f, 0f), command);
                car.Resume();
                Assert.True(UnityHost.RunUntil(() => command == (0f, 1f), 3));

                var light = GameObject.Find("TrafficLight").GetComponent<TSTrafficLight>();
                // 8 m short of the light, which the navigation takes as point 29 (x = 240).
                car.transform.position = new Vector3(Traffic.TrafficLightX - 8f, 0f, 0f);
                // The light may be on any colour at first; 400 frames allow a full wait for red.
                Assert.True(UnityHost.RunUntil(() => light.currentLight.lightType == TSTrafficLight.LightType.Red, 400));
                Assert.True(UnityHost.RunUntil(() => command == (1f, 0f), 3));
                Assert.Equal(29, navigation.currentWaypoint);
                Assert.True(UnityHost.RunUntil(() => light.currentLight.lightType == TSTrafficLight.LightType.Green, 400));
                Assert.True(UnityHost.RunUntil(() => command == (0f, 1f), 3));

                var wheel = car.GetComponentInChildren<SMKTrafficSimpleCar_Wheel>();
                // The wheel's collider is set as the physics would turn it. The visual wheel must
                // follow it by about a quarter turn in 30 frames.
                wheel.GetComponent<WheelCollider>().rpm = 60f;
                UnityHost.Run(30);
                Assert.InRange(Vector3.Angle(car.transform.forward, wheel.VisualWheelTransform.forward), 80f, 90f);
            }
        }
        // Cityland's traffic light cycles green, yellow, red, and its graphic light shows the halo of each in turn; the
        // level crossing's goes red, lowers its barrier, blinks its red lamps and counts down, and raises the barrier
        // 4 s before green; a vehicle that hits the barrier stops it, a trigger does not. The instructor's pedestrian
        // crosses the road 50 m ahead of the truck at its speed, stops when the truck hits it and goes back to the pool.
        [Fact]
        public void TheTrafficLightsCycleTheBarrierMovesAndThePedestrianCrosses()
        {
            using (var program = new RunningProgram(true))
            {
                program.StartFreePractice(("SCENARIO", ExerciseChecks.Cityland));
                var light = GameObject.Find("TrafficLight").GetComponent<LogicTrafficLight>();
                var halo = GameObject.Find("TrafficLightModel").GetComponent<GraphicTrafficLight>()._Halo.transform;
                // The light starts on green, so the order checked is the cycle from there.
                foreach (var colour in new[] { TSTrafficLight.LightType.Yellow, TSTrafficLight.LightType.Red, TSTrafficLight.LightType.Green })
                {
                    Assert.True(UnityHost.RunUntil(() => light.tsTrafficLight.currentLight.lightType == colour, 400));
                    Assert.Equal(colour, light.LightOn());
                    // Only the halo child named after the colour is active; the other two are
                    // hidden.
                    Assert.Equal(new[] { colour.ToString() }, halo.Cast<Transform>().Where(h => h.gameObject.activeSelf).Select(h => h.name));
                }

                var crossing = GameObject.Find("LevelCrossingLight").GetComponent<LogicTrafficLight>();
                var barrier = GameObject.Find("LevelCrossingModel");
                var animator = barrier.GetComponentInChildren<Animator>();
                // Waiting for green first makes the red seen next the start of a red phase, when
                // the barrier must already be going down.
                Assert.True(UnityHost.RunUntil(() => crossing.tsTrafficLight.currentLight.lightType == TSTrafficLight.LightType.Green, 400));
                Assert.True(UnityHost.RunUntil(() => crossing.tsTrafficLight.currentLight.lightType == TSTrafficLight.LightType.Red, 400));
                Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName("DownBarrier"));
                var lamps = crossing.redLight.transform.Cast<Transform>().ToArray();
                // The two red lamps blink in turn. One is on while the other is off, and then they
                // swap.
                Assert.True(UnityHost.RunUntil(() => lamps[0].gameObject.activeSelf != lamps[1].gameObject.activeSelf, 30));
                var left = lamps[0].gameObject.activeSelf;
                Assert.True(UnityHost.RunUntil(() => lamps[0].gameObject.activeSelf != left, 60));
                Assert.True(UnityHost.RunUntil(() => animator.GetCurrentAnimatorStateInfo(0).IsName("UpBarrier"), 400));
                // The countdown reads 4 when the barrier starts up, so it rises 4 s before green.
                Assert.Equal(4f, crossing.currentTime);
                Assert.True(UnityHost.RunUntil(() => crossing.tsTrafficLight.currentLight.lightType == TSTrafficLight.LightType.Green, 400));
                // A trigger collider on the cyclist. A trigger must leave the barrier's animator
                // running.
                var trigger = GameObject.Find("Cyclist").AddComponent<SphereCollider>();
                trigger.isTrigger = true;
                barrier.SendMessage("OnTriggerEnter", trigger);
                Assert.True(animator.enabled);
                var truck = program.Scene.Resolve<IVehicleService>().MainVehicle;
                // The truck's own collider is a vehicle, so the barrier stops moving.
                barrier.SendMessage("OnTriggerEnter", ((MonoBehaviour)truck).GetComponent<Collider>());
                Assert.False(animator.enabled);

                Device.Press(PIMessageId.PI_PEDESTRIAN);
                var pedestrian = UnityEngine.Object.FindObjectOfType<CrossingEntityMovement>();
                // The truck stands at x = 0, so the pedestrian comes out 50 m ahead, 5 m to the
                // side.
                Assert.Equal((TCrossingEntityType.pedestrian, new Vector3(50f, 0f, -5f)), (pedestrian.Type, Round(pedestrian.transform.position)));
                UnityHost.Run(60);
                // 5 km/h for about a second across the lane.
                var crossed = pedestrian.transform.position - new Vector3(50f, 0f, -5f);
                // At 5 km/h = 1.39 m/s, 60 frames take it about 1.4 m along z and not at all along
                // x.
                Assert.Equal((0.0, 1.4), (Math.Round(crossed.x, 2), Math.Round(crossed.z, 1)));
                pedestrian.SendMessage("OnCollisionEnter", new Collision(((MonoBehaviour)truck).GetComponent<Collider>()));
                var stopped = pedestrian.transform.position;
                UnityHost.Run(60);
                // Exact equality: after the hit the pedestrian does not move at all.
                Assert.Equal(stopped, pedestrian.transform.position);
                // Back to the pool means deactivated, within 200 frames.
                Assert.True(UnityHost.RunUntil(() => !pedestrian.gameObject.activeInHierarchy, 200));
            }
        }

        // The instructor's intensity keeps that share of Cityland's traffic cars on the road around the truck: none at
        // first (the exercise's 0.00), all four at full intensity, each on a point of a lane that its kind of vehicle may
        // drive (the mixers not on the railway) between 25 and 445 m from the truck, its navigation on that point; none
        // again, then one at low intensity, up three (medium), down one again; with the truck 2 km away from the road it
        // is parked and none finds a place. The next exercise starts at its 0.66: three cars; up four, down three, down one.
        [Fact]
        public void TheTrafficServiceKeepsItsShareOfCarsAroundTheUserVehicle()
        {
            using (var program = new RunningProgram(true))
            {
                program.StartFreePractice(("SCENARIO", ExerciseChecks.Cityland));
                var truck = ((MonoBehaviour)program.Scene.Resolve<IVehicleService>().MainVehicle).transform;
                Func<JALTALORTrafficAI[]> onRoad = () => Cars().Where(c => c.gameObject.activeSelf).ToArray();
                // The exercise's own intensity is 0.00. All cars exist but stay parked.
                UnityHost.Run(10);
                Assert.Equal((Traffic.Cars, 0), (Cars().Length, onRoad().Length));

                Device.Press(PIMessageId.PI_TRAFFICMANY);
                Assert.True(UnityHost.RunUntil(() => onRoad().Length == Traffic.Cars, 10));
                foreach (var car in onRoad())
                {
                    var navigation = car.GetComponent<TSNavigation>();
                    var lane = Lanes()[navigation.currentLane];
                    // Vehicle types are flags. A shared bit means the lane allows this kind of car
                    // (mixers never on the railway).
                    Assert.NotEqual(0, (int)(lane.vehicleType & car.myVehicleType));
                    // Exact equality: a car is placed right on its lane point, not near it.
                    Assert.Equal(lane.points[navigation.currentWaypoint].point, car.transform.position);
                    Assert.InRange(Vector3.Distance(car.transform.position, truck.position), 25f, 445f);
                }

                Device.Press(PIMessageId.PI_TRAFFICNONE);
                // No frames are run; the none button parks every car at once.
                Assert.Empty(onRoad());
                Device.Press(PIMessageId.PI_TRAFFICFEW);
                Assert.True(UnityHost.RunUntil(() => onRoad().Length == 1, 10));
                // From few (one car), up is medium: three cars. Down again gives one.
                Intensity(PIMessageId.PI_TRAFFINTENSITYUP, 3);
                Intensity(PIMessageId.PI_TRAFFINTENSITYDOWN, 1);
                // 2 km is far beyond the 445 m band, so the car on the road is parked and no point
                // is found for another.
                truck.position = new Vector3(0f, 0f, 2000f);
                Assert.True(UnityHost.RunUntil(() => onRoad().Length == 0, 10));
                // More frames, to check that no car comes back while the truck is this far.
                UnityHost.Run(10);
                Assert.Empty(onRoad());
                program.EndExercise();

                program.StartFreePractice(("SCENARIO", ExerciseChecks.Cityland), ("TRAFFIC_INTENSITY", "0.66"));
                Assert.True(UnityHost.RunUntil(() => onRoad().Length == 3, 10));
                // 0.66 up is 1.00 (four cars). Then down to 0.66 (three) and 0.33 (one). The
                // stored parameter is checked below.
                Intensity(PIMessageId.PI_TRAFFINTENSITYUP, 4);
                Intensity(PIMessageId.PI_TRAFFINTENSITYDOWN, 3);
                Intensity(PIMessageId.PI_TRAFFINTENSITYDOWN, 1);
                Assert.Equal("0.33", program.Resolve<IContextService>().ModifiedExerciseParameteres["TRAFFIC_INTENSITY"]);
            }
        }

        // The instructor's intensity button, then the traffic cars on the road until there are that many.
        private static void Intensity(int button, int cars)
        {
            Device.Press(button);
            // On failure the message gives the button and the count reached.
            Assert.True(UnityHost.RunUntil(() => Cars().Count(c => c.gameObject.activeSelf) == cars, 10), button + ": " + Cars().Count(c => c.gameObject.activeSelf));
        }

        // The forklift's custom services bring the AGX traffic service: in Cityland (LOGSIM) at full intensity its AGX
        // traffic vehicles are on the road, and their bodies are registered with the AGX collisions service, so that a
        // contact of the forklift's chassis with one tells the forklift the vehicle's tags (its model's metal). In the
        // Warehouse, which has no traffic, the instructor's intensity button sets the exercise's intensity and the
        // clear-traffic button clears none.
        [Fact]
        public void TheAgxTrafficServiceSpawnsVehiclesWithRegisteredBodies()
        {
            // The LogSim product's custom services replace the traffic service with the AGX one.
            using (var program = new RunningProgram(true, MachineryTests.ProductData(LogSim.Product)))
            {
                program.StartFreePractice(("SCENARIO", ExerciseChecks.Cityland), ("TRAFFIC_INTENSITY", "1.00"));
                Assert.IsType<AlgoryxTrafficService>(program.Scene.Resolve<ITrafficService>());
                Assert.True(UnityHost.RunUntil(() => Cars().Count(c => c.gameObject.activeSelf) == Traffic.Cars, 10));

                // The chassis's listener ignores contacts while the forklift spawns.
                Assert.True(UnityHost.RunUntil(() => !((VehicleService)program.Scene.Resolve<IVehicleService>()).IsSpawning, 60));
                var vehicle = program.Scene.Resolve<IVehicleService>().MainVehicle.Dynamics;
                Tags[] collision = null;
                ((VehicleDynamics.Components.AlgoryxVehicleRigidbody)vehicle.GetInteriorComponent<IVehicleRigidbody>()).OnAlgoryxCollision += (c, tags) => collision = tags;
                var car = Cars().First(c => c.gameObject.activeSelf);
                // The contact between the chassis's and the car's native geometries is played as
                // the AGX solver would report it.
                Simulation.Instance.Native.ReportImpact(1.0, new agxCollide.GeometryContact(GameObject.Find("Chassis").GetComponent<AGXUnity.Collide.Shape>().NativeGeometry,
                    car.GetComponent<AGXUnity.Collide.Shape>().NativeGeometry));
                Assert.Equal(new[] { Tags.Metal_Collider }, collision);
                program.EndExercise();

                program.StartFreePractice(("SCENARIO", LogSim.Warehouse));
                // The Warehouse has no traffic cars. The button still raises the exercise's
                // parameter from 0.00 to 0.33, and the clear button leaves it there.
                Device.Press(PIMessageId.PI_TRAFFINTENSITYUP);
                Device.Press(PIMessageId.PI_CLEARTRAFFIC);
                Assert.Equal("0.33", program.Resolve<IContextService>().ModifiedExerciseParameteres["TRAFFIC_INTENSITY"]);
            }
        }

        // The instructor's traffic events in Cityland, its cars all parked (intensity 0.00), the truck on the right lane:
        // from x = 0, the accident at the obstacles' distance (50 m, its default) ahead; at 30 m (immediate) the
        // ambulance behind, which the truck's perception tells as an emergency vehicle 30 m behind it, the train (a heavy
        // traffic car) at the start of the railway, and a slow (heavy) vehicle ahead; at 100 m (easy) the broken car.
        // From x = 150, a car to overtake 100 m ahead, and a jam of standing cars from 50 m ahead, of the one car left
        // (none for its second place); a second train finds no heavy car left.
        [Fact]
        public void TheInstructorsTrafficEventsArePlacedOnTheTrucksRoad()
        {
            using (var program = new RunningProgram(true))
            {
                program.StartFreePractice(("SCENARIO", ExerciseChecks.Cityland));
                var traffic = program.Scene.Resolve<ITrafficService>();
                var truck = ((MonoBehaviour)program.Scene.Resolve<IVehicleService>().MainVehicle).transform;
                var events = new System.Collections.Generic.List<string>();
                traffic.OnSpawnAccident += () => events.Add("accident");
                traffic.OnSpawnBrokenCar += () => events.Add("broken car");
                traffic.OnVehicledSpawned += type => events.Add(type.ToString());
                traffic.OnVehicleOvertakingSpawned += () => events.Add("overtaking");
                traffic.OnTrafficJamCreated += () => events.Add("jam");
                UnityHost.Run(10);
                // Taken before any event, with the parked cars included, so later checks can find
                // the ones each event takes.
                var parked = Cars();

                Device.Press(PIMessageId.PI_ACCIDENT);
                // The obstacles' distance is still the default 50 m; the truck stands at x = 0.
                Assert.Equal(new Vector3(50f, 0f, 0f), GameObject.Find("Accident(Clone)").transform.position);
                // Immediate sets the obstacle distance to 30 m for the events that follow.
                Device.Press(PIMessageId.PI_TRAFFICOBSTACLEIMMEDIATE);
                Device.Press(PIMessageId.PI_EMCYCAR);
                var ambulance = GameObject.Find("Ambulance(Clone)").transform;
                // 30 m behind the truck, facing +x along the lane like it.
                Assert.Equal((new Vector3(-30f, 0f, 0f), Vector3.right), (ambulance.position, Round(ambulance.forward)));
                var perception = program.Scene.Resolve<IVehicleService>().MainVehicle.PerceptionController;
                Assert.True(UnityHost.RunUntil(() => perception.HasEmergencyVehicleBehind, 5));
                Assert.Equal(30f, perception.EmergencyVehicleDistance);
                Device.Press(PIMessageId.PI_TRAINCROSSING);
                // At intensity 0.00 the only active car is the one the train event took.
                var train = parked.Single(c => c.gameObject.activeSelf);
                Assert.Equal((TSLaneInfo.VehicleType.Heavy, new Vector3(Traffic.LevelCrossingX, 0f, -95f), Traffic.RailwayLane),
                    (train.myVehicleType, train.transform.position, train.GetComponent<TSNavigation>().currentLane));
                Device.Press(PIMessageId.PI_TRAFFICSLOWVEHICLE);
                // Lane 0 point 8 is at -50 + 10 × 8 = 30, the immediate distance.
                var slow = parked.Single(c => c.gameObject.activeSelf && c != train);
                Assert.Equal((TSLaneInfo.VehicleType.Heavy, new Vector3(30f, 0f, 0f), 0, 8), (slow.myVehicleType, slow.transform.position, slow.GetComponent<TSNavigation>().currentLane, slow.GetComponent<TSNavigation>().currentWaypoint));
                // Easy sets the distance to 100 m.
                Device.Press(PIMessageId.PI_TRAFFICOBSTACLEEASY);
                Device.Press(PIMessageId.PI_BROKENCAR);
                Assert.Equal(new Vector3(100f, 0f, 0f), GameObject.Find("BrokenCar(Clone)").transform.position);

                DriveTo(truck, 150f);
                Device.Press(PIMessageId.PI_TRAFFICOVERTAKING);
                // 100 m ahead of the truck at 150.
                Assert.Single(parked, c => c.gameObject.activeSelf && c.transform.position == new Vector3(250f, 0f, 0f));
                Device.Press(PIMessageId.PI_TRAFFICJAM);
                // The jam's first place is 150 + 50 = 200. It must stand: full brake, no throttle.
                var jammed = parked.Single(c => c.transform.position == new Vector3(200f, 0f, 0f));
                var command = (Brake: -1f, Throttle: -1f);
                jammed.OnUpdateAI += (steering, brake, throttle) => command = (brake, throttle);
                Assert.True(UnityHost.RunUntil(() => command == (1f, 0f), 3));
                // With the train, the slow car, the overtaking one and this one, all four cars are
                // taken, so the jam's second place finds none.
                Assert.Contains("TrafficService Nothing to place at 60 m ahead of the user vehicle", program.Log);
                Device.Press(PIMessageId.PI_TRAINCROSSING);
                // Both heavy cars are already out, as train and as slow vehicle.
                Assert.Contains("TrafficService No parked traffic car of type Heavy", program.Log);
                // Only the ambulance raises OnVehicledSpawned. The train, the slow car and each
                // jammed car raise none of these events.
                Assert.Equal(new[] { "accident", "emergency", "broken car", "overtaking", "jam" }, events);
            }
        }

        // Along Cityland's right lane the truck's nodes tell the traffic service's signals, which reach its perception's
        // priority sensor: the traffic light seen 50 m ahead (its colour), crossed and left (forgotten 5 s after it was
        // left); then the stop sign seen, crossed and left; then the level crossing's light, a railway's. Nodes that a
        // traffic car or a pedestrian reserved (as iTS's AI reserves the points ahead of it) are stepped on; a node
        // reserved by none is not.
        [Fact]
        public void TheTrucksNodesTellTheSignalsAndTheReservedNodesAhead()
        {
            using (var program = new RunningProgram(true))
            {
                program.StartFreePractice(("SCENARIO", ExerciseChecks.Cityland));
                var traffic = program.Scene.Resolve<ITrafficService>();
                var truck = ((MonoBehaviour)program.Scene.Resolve<IVehicleService>().MainVehicle).transform;
                var perception = program.Scene.Resolve<IVehicleService>().MainVehicle.PerceptionController;
                var events = new System.Collections.Generic.List<string>();
                // A node is named by its point's x, so the expected list reads as positions along
                // the lane.
                Action<string, TSPoints> node = (name, point) => events.Add(name + " " + point.point.x);
                Action<string, TSTrafficLight> light = (name, l) => events.Add(name + " " + l.name);
                traffic.StopWatched += p => node("stop seen", p);
                traffic.StopCrossed += p => node("stop crossed", p);
                traffic.StopFinished += p => node("stop left", p);
                traffic.TrafficLightWatched += l => light("light seen", l);
                traffic.TrafficLightCrossed += l => light("light crossed", l);
                traffic.TrafficLightFinished += l => light("light left", l);
                traffic.PlacedInPriorityNode += p => node("reserved", p);
                var lane = Lanes()[0];
                // Point 17 (x = 120) is reserved by a traffic car and point 18 (x = 130) by an AI
                // of the Pedestrians kind.
                lane.points[17].carwhoReserved = Cars()[0];
                var pedestrian = new GameObject("PedestrianAI").AddComponent<TSTrafficAI>();
                pedestrian.myVehicleType = TSLaneInfo.VehicleType.Pedestrians;
                lane.points[18].carwhoReserved = pedestrian;

                DriveTo(truck, 120f);
                Assert.True(perception.HasSteppedOnReservedNode);
                DriveTo(truck, 130f);
                Assert.True(perception.HasSteppedOnPedestrianCrossing);
                DriveTo(truck, 200f);
                // Seen 50 m ahead: Possible, before it is crossed.
                Assert.Equal((true, PrioritySignalStimulus.IntersectionStatus.Possible), (perception.HasTrafficLight, perception.CurrentTrafficLightStatus));
                Assert.Equal(GameObject.Find("TrafficLight").GetComponent<TSTrafficLight>().currentLight.lightType, perception.TrafficLightColor);
                DriveTo(truck, 250f);
                Assert.Equal(PrioritySignalStimulus.IntersectionStatus.Doing, perception.CurrentTrafficLightStatus);
                DriveTo(truck, 300f);
                // At 300 the light is left while the stop is being crossed. Both are held at the
                // same time.
                Assert.Equal((true, PrioritySignalStimulus.IntersectionStatus.Finished, true, PrioritySignalStimulus.IntersectionStatus.Doing),
                    (perception.HasTrafficLight, perception.CurrentTrafficLightStatus, perception.HasStop, perception.CurrentStopStatus));
                // A left light is kept 5 s; the wait allows up to 6 × 60 frames.
                Assert.True(UnityHost.RunUntil(() => !perception.HasTrafficLight, 6 * 60));
                DriveTo(truck, 310f);
                // HasRailway is read on the concrete controller.
                Assert.True(((global::Perception.VehiclePerceptionController)perception).HasRailway);
                // Order matters: each event is recorded once, when the truck reaches its node.
                Assert.Equal(new[] { "reserved 120", "reserved 130", "light seen TrafficLight", "light crossed TrafficLight", "light left TrafficLight", "stop seen 300",
                    "stop crossed 300", "stop left 300", "light seen LevelCrossingLight" }, events);
            }
        }

        // Drives the truck along the right lane to x, 5 m every two frames (the engine's moves), and lets the truck's
        // perception read what its last node told.
        private static void DriveTo(Transform truck, float x)
        {
            // If the truck is already at or past x, it does not move, but one frame still runs.
            while (truck.position.x < x)
            {
                // The last step is capped so the truck ends exactly at x.
                truck.position = new Vector3(Mathf.Min(x, truck.position.x + 5f), truck.position.y, truck.position.z);
                UnityHost.Run(2);
            }
            // One more frame, so the perception reads what the last node told.
            UnityHost.Run(1);
        }

        private static Vector3 Round(Vector3 v)
        {
            // Rounded to whole metres, so float noise from rotations does not fail exact
            // comparisons.
            return new Vector3(Mathf.Round(v.x), Mathf.Round(v.y), Mathf.Round(v.z));
        }
    }
}
