using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Rewired;
using SMKsocratesCOMDLL;
using TellaDor.Host;
using TellaDor.Services;
using TellaDor.Services.Infraction;
using TellaDor.Services.Passengers;
using UnityEngine;
using VehicleDynamics;
using VehiclePhysics;
using Xunit;
using Device = TellaDor.Tests.InputTests.Device;

namespace TellaDor.Tests
{
    // The bus passengers behind the checks, in the bus simulator (product SB, whose scene list names the passenger
    // factory and the passengers service) with the city bus in Testland (host/AudioPassengers.cs): the instructor's
    // passenger actions reach the simulator as Rewired actions; the physics' part (the bus stop that the bus's awareness
    // sees, the bus entering the stop's area, the bus's position) is played by the test.
    public class PassengersTests : IDisposable
    {
        public void Dispose()
        {
            // Passenger and door actions pressed through the device would otherwise remain for
            // later tests.
            ReInput.Reset();
        }

        // The bus sees the first stop ahead: it is selected, and near it its waiting places get static passengers. The
        // instructor asks for the stop (common passengers in the bus) and for passengers to get on (common, at the
        // stop). The bus enters the stop's area at its place and opens its front door: one or more passengers get off
        // and walk to the stop's places and go; then those waiting get on and sit or stand in the bus. The bus stops'
        // FSM follows it from the request to the flow and back to driving.
        [Fact]
        public void PassengersLeaveAndBoardTheBusAtTheBusStop()
        {
            using (var program = new RunningProgram(true, BusProductData()))
            {
                program.StartFreePractice(("VEHICLE_TYPE", ProductFsms.CityBus));
                var service = program.Scene.Resolve<IPassengersService>();
                Assert.IsType<BasicPassengersService>(service);
                var fsm = BusStopsFsm();
                var bus = (MonoBehaviour)program.Scene.Resolve<IVehicleService>().MainVehicle;
                var stop = GameObject.Find("BusStop1").GetComponent<BusStopPassengersDescriptor>();
                var events = new List<string>();
                // Events are recorded in the order they fire, so the flow's sequence can be
                // checked at the end.
                service.OnUnboardingStart += type => events.Add("unboarding " + type);
                service.OnUnboardingCompleted += type => events.Add("unboarded " + type);
                service.OnBoardingStart += type => events.Add("boarding " + type);
                service.OnBoardingCompleted += type => events.Add("boarded " + type);
                service.OnFinishFlow += () => events.Add("finished");

                SeeBusStop(bus, stop);
                Assert.Same(stop, service.GetSelectedBusStop());
                Assert.Equal("Driving", fsm.ActiveStateName);
                // Near the stop, two frames give its waiting places their static passengers.
                bus.transform.position = new Vector3(160f, 2f, -45f);
                UnityHost.Run(2);
                Assert.All(stop.boardPassengers, place => Assert.NotNull(place.GetComponentInChildren<PassengerDescriptor>()));

                Device.Press(RewiredActions.Passenger_StopRequestedByCommon);
                Device.Press(RewiredActions.Passenger_UploadRequestedByCommon);
                Assert.True(service.IsStopRequested(PassengerType.Common));
                Assert.True(service.IsUploadStopRequested(PassengerType.Common));
                Assert.False(service.IsStopRequested(PassengerType.Handicapped));
                Assert.Equal("Requested", fsm.ActiveStateName);
                // Passengers parented to the bus are inside it; the others wait at the stop.
                var inBus = Passengers().Where(p => p.transform.IsChildOf(bus.transform)).ToList();
                var waiting = Passengers().Except(inBus).ToList();
                Assert.InRange(inBus.Count, 1, 4);
                Assert.Single(waiting);
                Assert.All(inBus.Concat(waiting), p => Assert.Equal(PassengerType.Common, p.Type));

                EnterBusStop(bus, stop);
                Assert.Equal("Stopped", fsm.ActiveStateName);
                Device.Press(RewiredActions.Special_Systems_MainDoor);
                Assert.Equal("Flow", fsm.ActiveStateName);
                // The whole flow of getting off and getting on is allowed up to 3000 frames to
                // return to driving.
                Assert.True(UnityHost.RunUntil(() => fsm.ActiveStateName == "Driving", 3000));

                // Getting off finishes before getting on starts, and the flow ends once, after
                // both.
                Assert.Equal(new[] { "unboarding Common", "unboarded Common", "boarding Common", "boarded Common", "finished" }, events);
                Assert.False(service.AnyRequest());
                // Passengers who got off and went are deactivated. At least one left.
                var leaving = inBus.Where(p => !p.gameObject.activeSelf).ToList();
                Assert.NotEmpty(leaving);
                // After the flow, the bus holds those who stayed plus everyone who was waiting.
                Assert.Equal(inBus.Count - leaving.Count + waiting.Count, Passengers().Count(p => p.transform.IsChildOf(bus.transform)));
                Assert.All(waiting, p => Assert.True(p.transform.IsChildOf(bus.transform)));
            }
        }

        // The passenger factory creates each kind: a common passenger is the common logic with a model, a handicapped one
        // the handicapped logic with a model and the wheelchair; a released passenger waits in the pool for the next of
        // its kind; a static (prop) passenger is a model of its kind.
        [Fact]
        public void ThePassengerFactoryCreatesPassengersByType()
        {
            using (var program = new RunningProgram(true, BusProductData()))
            {
                program.StartFreePractice(("VEHICLE_TYPE", ProductFsms.CityBus));
                var factory = program.Scene.Resolve<IPassengerFactoryService>();
                Assert.Equal(HostModels(), factory.GetPassengers());

                var common = (Passenger)factory.AcquirePassenger(PassengerType.Common);
                var handicapped = (Passenger)factory.AcquirePassenger(PassengerType.Handicapped);
                Assert.Equal(("CommonPassenger(Clone)", PassengerType.Common), (common.name, common.Type));
                Assert.Equal(("HandicappedPassenger(Clone)", PassengerType.Handicapped), (handicapped.name, handicapped.Type));
                Assert.NotNull(common.GetComponentInChildren<PassengerDescriptor>());
                Assert.Null(common.transform.Find("Wheelchair(Clone)"));
                Assert.NotNull(handicapped.transform.Find("Wheelchair(Clone)"));
                Assert.Equal(PassengerType.Handicapped, handicapped.GetComponentInChildren<PassengerDescriptor>()._passengerType);

                factory.ReleasePassenger(common);
                Assert.False(common.gameObject.activeSelf);
                Assert.Same(common, factory.AcquirePassenger(PassengerType.Common));
                Assert.NotSame(common, factory.AcquirePassenger(PassengerType.Common));

                var prop = factory.AcquirePropPassenger(PassengerType.Handicapped);
                Assert.Equal(PassengerType.Handicapped, prop._passengerType);
                Assert.Contains(prop, factory.GetAllPassengers());
                factory.DestroyPassenger(prop);
                UnityHost.Frame();
                Assert.DoesNotContain(prop, factory.GetAllPassengers());
            }
        }

        // Mistakes that the code checks: passengers asking to get on before the bus has a next stop have nowhere to wait;
        // the bus stopped outside the stop's area is at a wrong position (BusBadPosition), and leaving the stop brings
        // the FSM back to driving; the front door does not open while the bus goes faster than its opening speed, so no
        // passenger flows; stopped, it opens, and the bus moving while the passenger gets off is PassengerBusError;
        // releasing the requests clears them; the session end report lists both errors. The truck's product binds no
        // passengers service.
        [Fact]
        public void TheBusStopChecksRefuseRequestsWithoutAStopAWrongPositionAndDoorsAtSpeed()
        {
            using (var program = new RunningProgram(true, BusProductData()))
            {
                program.StartFreePractice(("VEHICLE_TYPE", ProductFsms.CityBus));
                var service = program.Scene.Resolve<IPassengersService>();
                var fsm = BusStopsFsm();
                var vehicle = program.Scene.Resolve<IVehicleService>().MainVehicle;
                var bus = (MonoBehaviour)vehicle;
                var stop = GameObject.Find("BusStop1").GetComponent<BusStopPassengersDescriptor>();

                // Pressed before any stop is seen, the request has nowhere to wait. It is only
                // logged, and no request stands.
                Device.Press(RewiredActions.Passenger_UploadRequestedByHandicapped);
                Assert.Contains("[BusStopPassengersManager] No bus stop selected: the Handicapped passengers have nowhere to wait", program.Log);
                Assert.False(service.AnyRequest());

                SeeBusStop(bus, stop);
                Device.Press(RewiredActions.Passenger_StopRequestedByHandicapped);
                Assert.True(service.IsStopRequested(PassengerType.Handicapped));
                // Ten metres off the centre of the stop's area is outside its right place, so the
                // FSM goes to WrongPosition and counts BusBadPosition.
                bus.transform.position = stop.busStopCollider.TransformPoint(stop.busStopBounds.center) + new Vector3(-10f, 0f, 0f);
                stop.busStopCollider.gameObject.SendMessage("OnTriggerEnter", bus.GetComponent<Collider>());
                UnityHost.Run(2);
                Assert.Equal("WrongPosition", fsm.ActiveStateName);
                // Out of sight the stop is missing: the FSM leaves it (and, the request standing, waits for the next).
                bus.transform.position = new Vector3(400f, 2f, -45f);
                UnityHost.Run(3);
                Assert.Equal("Requested", fsm.ActiveStateName);
                Assert.Null(service.GetSelectedBusStop());

                SeeBusStop(bus, stop);
                EnterBusStop(bus, stop);
                var data = ((MotorVehicle)vehicle.Dynamics).VehicleBase.data;
                // 3 * 1000 is 3 m/s, above the door's opening speed, so pressing the door leaves
                // it shut.
                data.Set(Channel.Vehicle, VehicleData.Speed, 3 * 1000);
                Device.Press(RewiredActions.Special_Systems_MainDoor);
                Assert.False(vehicle.Dynamics.GetInteriorComponent<IDoorCollection>().IsMainDoorOpen());
                UnityHost.Run(5);
                Assert.Equal("Stopped", fsm.ActiveStateName);
                // Stopped, the door opens and the passenger gets off; the bus moves off meanwhile.
                data.Set(Channel.Vehicle, VehicleData.Speed, 0);
                Device.Press(RewiredActions.Special_Systems_MainDoor);
                Assert.Equal("Flow", fsm.ActiveStateName);
                // Moving off while a passenger is getting off turns the flow into Moving and
                // counts PassengerBusError.
                data.Set(Channel.Vehicle, VehicleData.Speed, 3 * 1000);
                UnityHost.Run(2);
                Assert.Equal("Moving", fsm.ActiveStateName);
                var infractions = program.Scene.Resolve<IInfractionService>();
                // Each mistake is counted exactly once.
                Assert.Equal((1, 1), (infractions.Count(InfractionId.BusBadPosition), infractions.Count(InfractionId.PassengerBusError)));

                Device.Press(RewiredActions.Passenger_ReleasePassengersRequests);
                Assert.False(service.AnyRequest());
                Assert.Equal("Driving", fsm.ActiveStateName);
                program.EndExercise();
                // SocratesServer is not reset in this class, so the last session end request is
                // taken; it is this exercise's.
                var report = XElement.Parse(SocratesServer.Requests.Last(r => r.StartsWith("<SESSION_END_REQUEST>")));
                // Both errors appear in the report in the order they were committed, as ID and
                // text.
                Assert.Equal(new[] { "049 Autobús mal posicionado en la parada", "025 Mover el autobús con pasajeros subiendo o bajando" },
                    report.Descendants("INFRACTION_ERROR").Select(e => e.Element("ID").Value + " " + e.Element("BODY").Value));
            }
            // Without the bus data, the default product binds the dummy passengers services.
            using (var program = new RunningProgram(true))
            {
                program.StartFreePractice();
                Assert.IsType<DummyPassengersService>(program.Scene.Resolve<IPassengersService>());
                Assert.IsType<DummyPassengerFactoryService>(program.Scene.Resolve<IPassengerFactoryService>());
            }
        }

        // The repo's data with the bus simulator (SB) as the configuration's product.
        internal static string BusProductData()
        {
            // Each call gets a new temporary directory. The copy of the data is moved into it
            // under the name "data".
            var data = Path.Combine(Directory.CreateTempSubdirectory().FullName, "data");
            Directory.Move(TempDataFolder.CopyOfData("SB"), data);
            return data;
        }

        private static List<string> HostModels()
        {
            return BusStops.PassengerModels.ToList();
        }

        internal static PlayMakerFSM BusStopsFsm()
        {
            // Single fails unless exactly one FSM named BusStops exists on the free-practice FSM
            // object.
            return GameObject.Find("SBFreePracticeFSM(Clone)").GetComponents<PlayMakerFSM>().Single(f => f.FsmName == "BusStops");
        }

        // The active dynamic passengers.
        private static List<Passenger> Passengers()
        {
            // FindObjectsOfType skips inactive objects, so passengers released or gone are not
            // returned.
            return UnityEngine.Object.FindObjectsOfType<Passenger>().ToList();
        }

        // The bus's awareness of the stops ahead (a trigger 100 m long) touches the stop's area: the bus sees it.
        internal static void SeeBusStop(MonoBehaviour bus, BusStopPassengersDescriptor stop)
        {
            // The trigger message is sent directly, since no physics step runs. The position just
            // places the bus short of the stop.
            bus.transform.position = new Vector3(120f, 2f, -45f);
            bus.GetComponentInChildren<global::Perception.Awareness.BusStopAwareness>().gameObject.SendMessage("OnTriggerEnter", stop.busStopCollider.GetComponent<Collider>());
            UnityHost.Run(3);
        }

        // The bus stops in the middle of the stop's area, which its body enters.
        internal static void EnterBusStop(MonoBehaviour bus, BusStopPassengersDescriptor stop)
        {
            // The stop's bounds are local to its collider, so their centre is turned into world
            // space before placing the bus.
            bus.transform.position = stop.busStopCollider.TransformPoint(stop.busStopBounds.center);
            stop.busStopCollider.gameObject.SendMessage("OnTriggerEnter", bus.GetComponent<Collider>());
            UnityHost.Run(2);
        }
    }
}
