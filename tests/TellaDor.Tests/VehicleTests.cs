using System.Collections.Generic;
using System.Linq;
using Rewired;
using TellaDor.Services;
using TellaDor.Services.Telemetry;
using TellaDor.Services.Network.Messages;
using UnityEngine;
using UnityEngine.Networking;
using VehicleDynamics;
using VehicleDynamics.Breakdown;
using VehiclePhysics;
using Xunit;
using Device = TellaDor.Tests.InputTests.Device;

namespace TellaDor.Tests
{
    // The user vehicle of a free practice behind the checks: the rigid truck that the vehicle service builds from the
    // vehicle database, driven through the Rewired device as a user drives it; what Vehicle Physics Pro would compute
    // (engine speed, fuel rate, speed ...) is set on its data bus, as the engine would report it.
    public class VehicleTests
    {
        // The vehicle service builds the exercise's vehicle (VEHICLE_TYPE) through the factory, reports it ready, tells
        // the network peer (a UNet client that the test plays, on the host that StartNetAction starts) its menu key and
        // breakdowns, and respawns it on the spawn signal (what the spawn keys and the minimap fire).
        [Fact]
        public void TheVehicleServiceBuildsTheTruckTellsThePeerAndRespawnsItOnTheSignal()
        {
            // A free port, so the host started here collides with no other listener.
            var port = NetworkTests.FreePort();
            using (var program = new RunningProgram(true))
            {
                var network = program.Resolve<INetworkService>();
                var peer = new NetworkClient();
                try
                {
                    MotorVehicleInitNetMessage info = null;
                    // The handler is registered before connecting, so no VEHICLE_INFO arrives
                    // unhandled.
                    peer.RegisterHandler((short)NetMessageType.VEHICLE_INFO, m => info = m.ReadMessage<MotorVehicleInitNetMessage>());
                    network.SetSimulationAddress("127.0.0.1", port.ToString());
                    network.StartNetwork(NETWORK_MODE.HOST);
                    peer.Connect("127.0.0.1", port);
                    // The peer is connected before the practice starts; the info is read only
                    // after the vehicle is built.
                    Assert.True(NetworkTests.RunUntil(() => peer.isConnected));

                    program.StartFreePractice();
                    var service = program.Scene.Resolve<IVehicleService>();
                    Assert.True(service.IsServiceReady);
                    Assert.Contains("User Vehicle loaded", program.Log);
                    Assert.Equal("RIGID_TRUCK", service.StaticInfo.MenuKey);
                    Assert.False(service.HasTrailers);
                    Assert.IsType<MotorVehicle>(service.MainVehicle.Dynamics);
                    // With no trailers, enumerating the service yields only the main vehicle.
                    Assert.Same(service.MainVehicle, service.Single());

                    Assert.True(NetworkTests.RunUntil(() => info != null));
                    Assert.Equal("RIGID_TRUCK", info.MenuKey);
                    // The comparison is ordered: the breakdowns come in this order.
                    Assert.Equal(new[] { Id.Puncture, Id.BlowoutLeftTire, Id.SuspensionFailure, Id.NoFuel, Id.EngineFailure, Id.ClutchBroken, Id.LeftMirrorBroken, Id.LightsFailure, Id.Overheating }, info.VehicleBreakdownsList);

                    var truck = ((MonoBehaviour)service.MainVehicle).transform;
                    // A spawn runs over frames; up to 60 are allowed for it to end.
                    Assert.True(UnityHost.RunUntil(() => !((VehicleService)service).IsSpawning, 60));
                    Assert.Equal(new Vector3(120f, 2f, -45f), truck.position);
                    var spawns = new List<string>();
                    service.OnStartSpawn += () => spawns.Add("start");
                    service.OnCompletedSpawn += () => spawns.Add("completed");
                    program.Scene.Resolve<IVehicleSpawnerService>().RequestSpawnAt(1);
                    // The request starts the spawn at once, before any frame runs.
                    Assert.True(((VehicleService)service).IsSpawning);
                    Assert.True(UnityHost.RunUntil(() => !((VehicleService)service).IsSpawning, 60));
                    Assert.Equal(new[] { "start", "completed" }, spawns);
                    Assert.Equal(new Vector3(120f, 2f, 55f), truck.position);
                    // The 3D model moves with the vehicle's transform.
                    Assert.Equal(truck.position, service.MainVehicle.Model3D.transform.position);
                    // A wheel under the truck's transform leads back to its user vehicle.
                    Assert.Same(service.MainVehicle, ((VehicleService)service).GetUserVehicleWithChild(truck.Find("Wheel0L")));
                    // A spawn point that the scenery lacks: nothing is signalled, the truck stays.
                    program.Scene.Resolve<IVehicleSpawnerService>().RequestSpawnAt(5);
                    UnityHost.Run(5);
                    Assert.Contains("VehicleSpawnerService No spawn point to spawn the vehicle at", program.Log);
                    Assert.Equal(new[] { "start", "completed" }, spawns);
                    Assert.Equal(new Vector3(120f, 2f, 55f), truck.position);
                }
                finally
                {
                    // UNet's server is static. It is shut down after the client and the network
                    // stop, so the port and the handlers do not carry into the next test.
                    peer.Disconnect();
                    network.StopNetwork();
                    NetworkServer.Shutdown();
                }
            }
        }

        // A user vehicle with a trailer (MERCEDES_ACTROS_TRAILER): the vehicle service builds the tractor and then its
        // semi-trailer from the trailer's factory, hung behind the tractor (it drives no faster than the tractor), reports
        // ready once both are; the trailer stands at its hitch behind the tractor at the start and after a respawn.
        [Fact]
        public void TheVehicleServiceBuildsTheTractorWithItsTrailerAndRespawnsThemTogether()
        {
            using (var program = new RunningProgram(true))
            {
                program.StartFreePractice(("VEHICLE_TYPE", Host.Vehicles.TractorTrailer));
                var service = (VehicleService)program.Scene.Resolve<IVehicleService>();
                Assert.True(service.IsServiceReady);
                Assert.True(service.HasTrailers);
                var trailer = Assert.Single(service.Trailers);
                Assert.True(trailer.IsReady);
                // The main vehicle comes first, then its trailers.
                Assert.Equal(new[] { service.MainVehicle, trailer }, service.ToArray());
                // The trailer's top speed is the tractor's, so it never asks to go faster.
                Assert.Equal(service.MainVehicle.Dynamics.MaxSpeedInKilometersPerHour(), trailer.Dynamics.MaxSpeedInKilometersPerHour());

                var tractor = ((MonoBehaviour)service.MainVehicle).transform;
                var trailerTransform = ((MonoBehaviour)trailer).transform;
                // The hitch in the tractor's local frame is TrailerHitchDistance behind its
                // origin; TransformPoint places it in the world.
                var hitch = new Vector3(0f, 0f, -Host.Vehicles.TrailerHitchDistance);
                Assert.True(UnityHost.RunUntil(() => !service.IsSpawning, 60));
                Assert.Equal(new Vector3(120f, 2f, -45f), tractor.position);
                // The trailer stands within 1 cm of the hitch.
                Assert.InRange(Vector3.Distance(tractor.TransformPoint(hitch), trailerTransform.position), 0f, 0.01f);
                program.Scene.Resolve<IVehicleSpawnerService>().RequestSpawnAt(1);
                Assert.True(UnityHost.RunUntil(() => !service.IsSpawning, 60));
                Assert.Equal(new Vector3(120f, 2f, 55f), tractor.position);
                Assert.InRange(Vector3.Distance(tractor.TransformPoint(hitch), trailerTransform.position), 0f, 0.01f);
                Assert.Equal(trailerTransform.position, trailer.Model3D.transform.position);
            }
        }

        // The vehicle database (the asset that the global services hold): its user vehicles by menu key and id, with
        // their motor vehicle, trailers and typed variables; a key or id that it lacks finds nothing.
        [Fact]
        public void TheVehicleDatabaseFindsItsVehiclesByMenuKeyAndId()
        {
            using (var program = new RunningProgram(true))
            {
                var database = program.Resolve<IVehicleDatabaseService>();
                // Ordered: the database lists its user vehicles in this order.
                Assert.Equal(new[] { "RIGID_TRUCK", "MERCEDES_ACTROS_TRAILER", "PICKUP_4X4", "SNOWPLOW", "FORKLIFT", "WHEEL_LOADER", "DUMPER", "EXCAVATOR", "BULLDOZER", "BACKHOE_LOADER", "RAMP_TRUCK", "CITY_BUS", "MOTORCYCLE" }, database.UserVehicles.Select(v => v.MenuKey));
                var truck = database.GetByMenuKey("RIGID_TRUCK");
                Assert.Same(truck, database.GetById(truck.Id));
                Assert.Equal("RIGID_TRUCK", database.GetMenuKeyFromId(truck.Id));
                Assert.Equal("SNOWPLOW", database.GetMenuKeyFromId(database.GetByMenuKey("SNOWPLOW").Id));
                Assert.Empty(truck.TrailerIds);
                Assert.Single(database.GetByMenuKey("MERCEDES_ACTROS_TRAILER").TrailerIds);
                // Only speed, engine rotation and gear are sent as telemetry for the rigid truck.
                Assert.Equal(new[] { TelemetryId.Velocity.Id, TelemetryId.MotorRotation.Id, TelemetryId.GearShift.Id }, truck.TelemetryToBabel.idsToSend);
                Assert.NotNull(database.PiecesCollection.GetMotorVehiclePieceCollection(truck.MotorVehicle.Id).rootPrefab.GetComponent<UserVehicleMotor>());
                // An unknown menu key or id gives null rather than throwing.
                Assert.Null(database.GetByMenuKey("TRACTOR"));
                Assert.Null(database.GetMenuKeyFromId(99));
            }
        }

        // The driver's controls reach the truck's VPP bus through its input modules, and its typed parts read back what
        // the engine reports: the key turns to contact and start, and off; the pedals and the wheel; the fuel tank
        // burns what the engine's fuel rate says and counts the CO2; an empty tank cuts the fuel and stops the engine.
        [Fact]
        public void TheControlsDriveTheTruckAndItsPartsReadTheEngine()
        {
            using (var program = new RunningProgram(true))
            {
                try
                {
                    program.StartFreePractice();
                    var truck = (MotorVehicle)program.Scene.Resolve<IVehicleService>().MainVehicle.Dynamics;
                    var bus = truck.VehicleBase.data;
                    var ignition = truck.GetInteriorComponent<IIgnitionController>();
                    var engine = truck.GetInteriorComponent<IEngine>();
                    var input = (VehicleInput)truck.GetInteriorComponent<IVehicleInput>();
                    var tank = (FuelTank)truck.GetInteriorComponent<IFuelTank>();
                    Assert.Equal(IgnitionState.Off, ignition.Status);

                    Device.SetButton(RewiredActions.Vehicle_Key, true);
                    UnityHost.Run(3);
                    Assert.Equal(IgnitionState.Ignite, ignition.Status);
                    // The bus carries the key as the int of IgnitionState.
                    Assert.Equal((int)IgnitionState.Ignite, bus.Get(Channel.Input, InputData.Key));
                    // The engine is reported running before the key is released; only then does
                    // releasing it give Drive.
                    Engine(bus, rpm: 600f, fuelRate: 0f, speed: 0f);
                    Device.SetButton(RewiredActions.Vehicle_Key, false);
                    UnityHost.Run(2);
                    Assert.Equal(IgnitionState.Drive, ignition.Status);
                    Assert.True(engine.IsWorking());
                    Assert.Equal((600f, 300f, 2300f), (engine.Rpm(), engine.MinRpm, engine.MaxRpm));

                    Device.SetAxis(RewiredActions.Vehicle_Throttle, 0.5f);
                    Device.SetAxis(RewiredActions.Vehicle_Brake, 0.25f);
                    Device.SetAxis(RewiredActions.Vehicle_Clutch, 1f);
                    Device.SetAxis(RewiredActions.Vehicle_Wheel, -0.5f);
                    UnityHost.Run(2);
                    Assert.Equal((0.5f, 0.25f, 1f), (input.Throttle(), input.Brake(), input.ClutchPedal()));
                    Assert.True(input.IsBraking());
                    Assert.True(input.Steer() < 0f);

                    // Driving at 20 m/s, the engine burns 5 g/s of diesel (a rate of 261 on the bus, over the fuel's
                    // air/fuel ratio 14.5 and the tank's factor 3.6): 21.63 l/h, 30.05 l/100 km, 2.64 kg of CO2 a litre.
                    Engine(bus, rpm: 1400f, fuelRate: 261f, speed: 20f);
                    var before = tank.Quantity;
                    UnityHost.Run(60);
                    Assert.Equal(21.63f, tank.ConsumptionInLitersPerHour, 2);
                    Assert.Equal(30.05f, tank.Consumption, 2);
                    Assert.InRange(tank.AccumulatedConsumption, 0.004f, 0.007f);
                    // The tank's quantity drops by exactly what it accumulates as burnt.
                    Assert.Equal(before - tank.Quantity, tank.AccumulatedConsumption, 3);
                    Assert.Equal(tank.AccumulatedConsumption * 2.64f, tank.AccumulateEmissionsCo2InKg, 5);
                    // 30.05 l/100 km is 0.3005 l/km; times 2.64 kg/l gives 0.7933 kg, so 793.3 g
                    // of CO2 a km.
                    Assert.Equal(793.3f, tank.EmissionsInGramsPerKm, 0);
                    // The small amount burnt leaves the tank above its reserve.
                    Assert.False(tank.IsReserve());

                    // An empty tank cuts the fuel: the engine's key goes off.
                    tank.SetEmpty();
                    UnityHost.Run(2);
                    Assert.Equal((int)IgnitionState.Off, bus.Get(Channel.Input, InputData.Key));
                    // An empty tank counts as in reserve.
                    Assert.True(tank.IsReserve());
                }
                finally
                {
                    ReInput.Reset();
                }
            }
        }

        // The driver aids and speed devices: the exercise's ABS, ASR and ESP are on (its parameters say ACTIVATE) and
        // their buttons switch them; the speed-control lever preselects the speed limiter, then cruise control, and
        // sets the current speed (not under 20 km/h); the retarder lever brakes only off the throttle; the turtle
        // switch limits the speed to 25 km/h.
        [Fact]
        public void TheAidsAndSpeedDevicesFollowTheExerciseAndTheirControls()
        {
            using (var program = new RunningProgram(true))
            {
                try
                {
                    // The exercise turns ESP off, while ABS and ASR keep their default on, so the
                    // buttons below show both directions.
                    program.StartFreePractice(("ESP", "DEACTIVATE"));
                    var truck = (MotorVehicle)program.Scene.Resolve<IVehicleService>().MainVehicle.Dynamics;
                    var controller = (VPVehicleController)truck.VehicleBase;
                    var bus = controller.data;
                    var aids = truck.GetInteriorComponent<IAids>();
                    Assert.Equal((true, true, false), (aids.IsAbsActive, aids.IsAsrActive, aids.IsEspActive));

                    Device.SetButton(RewiredActions.Special_Systems_ABS, true);
                    Device.SetButton(RewiredActions.Special_Systems_ESP, true);
                    Device.SetButton(RewiredActions.Special_Systems_DifferentialLock, true);
                    UnityHost.Run(2);
                    // While held, the buttons switch the aids: ABS off, ESP on, the differential
                    // lock on.
                    Assert.Equal((false, false, true), (aids.IsAbsActive, aids.IsEspActive, aids.IsDifferentialLockActive));
                    Assert.False(controller.antiLock.enabled);
                    Device.SetButton(RewiredActions.Special_Systems_ABS, false);
                    UnityHost.Run(2);
                    // ABS follows its switch: released, it is on again, and VPP's anti-lock with
                    // it.
                    Assert.True(controller.antiLock.enabled);

                    // The turtle switch, on before the engine starts, limits the speed once it runs.
                    Device.SetButton(RewiredActions.Machinery_TurtleMode, true);
                    UnityHost.Run(2);
                    // The turtle switch was set while the engine was not reported running; the
                    // limiter engages once it runs.
                    Engine(bus, rpm: 1200f, fuelRate: 0f, speed: 15f);
                    UnityHost.Run(2);
                    Assert.True(controller.speedControl.speedLimiter);
                    Device.SetButton(RewiredActions.Machinery_TurtleMode, false);
                    UnityHost.Run(2);
                    var speedControl = truck.GetInteriorComponent<ISpeedControlDevice>();
                    // The first press preselects the limiter, the second moves to cruise control,
                    // and the back lever sets the current speed.
                    Device.Press(RewiredActions.Multifunction_Lever_Lever_Button);
                    Assert.Equal((SpeedControlDevice.Mode.SpeedLimiter, true), (speedControl.CurrentMode, speedControl.IsPreselected));
                    Device.Press(RewiredActions.Multifunction_Lever_Lever_Button);
                    Assert.Equal(SpeedControlDevice.Mode.CruiseControl, speedControl.CurrentMode);
                    Device.Press(RewiredActions.Multifunction_Lever_Lever_Back);
                    Assert.True(speedControl.IsActive);
                    Assert.True(controller.speedControl.cruiseControl);
                    // 15 m/s on the bus times 3.6 is 54 km/h.
                    Assert.Equal(54f, speedControl.TargetSpeedInKmH, 1);
                    Device.Press(RewiredActions.Multifunction_Lever_Lever_Up);
                    // The lever pushed up turns cruise control off.
                    Assert.False(controller.speedControl.cruiseControl);
                    // Below 20 km/h the current speed is not taken.
                    Engine(bus, rpm: 700f, fuelRate: 0f, speed: 4f);
                    Device.Press(RewiredActions.Multifunction_Lever_Lever_Button);
                    Device.Press(RewiredActions.Multifunction_Lever_Lever_Back);
                    Assert.False(controller.speedControl.speedLimiter);

                    // In fourth gear (as the gearbox reports it), off the throttle.
                    bus.Set(Channel.Vehicle, VehicleData.GearboxGear, 4);
                    Device.SetButton(RewiredActions.Vehicle_Retarder3, true);
                    UnityHost.Run(2);
                    Assert.Equal(3, truck.GetInteriorComponent<IRetarderController>().RealRetarderLevel);
                    // Input channel 8 carries the retarder level; any throttle drops it to 0.
                    Assert.Equal(3, bus.Get(Channel.Input, 8));
                    Device.SetAxis(RewiredActions.Vehicle_Throttle, 0.5f);
                    UnityHost.Run(2);
                    Assert.Equal(0, bus.Get(Channel.Input, 8));

                    Device.SetButton(RewiredActions.Machinery_TurtleMode, true);
                    UnityHost.Run(2);
                    Assert.True(controller.speedControl.speedLimiter);
                    // The limit is kept in m/s: 25 km/h is about 6.94 m/s.
                    Assert.Equal(25f, controller.speedControl.speedLimit * 3.6f, 3);
                    Device.SetButton(RewiredActions.Machinery_TurtleMode, false);
                    UnityHost.Run(2);
                    Assert.False(controller.speedControl.speedLimiter);
                }
                finally
                {
                    ReInput.Reset();
                }
            }
        }

        // A pickup (PICKUP_4X4) has a transfer case that its levers set: none pulled is 2H, the first 4H, the second alone
        // 4L; the differential lock follows its button and the chains fire once a press; the data bus gets the
        // transfer's state.
        [Fact]
        public void ThePickupsTransferLeversSetItsTransferCaseAndTheDataBus()
        {
            using (var program = new RunningProgram(true))
            {
                try
                {
                    program.StartFreePractice(("VEHICLE_TYPE", Host.Vehicles.Pickup));
                    var transfer = (TransferController)program.Scene.Resolve<IVehicleService>().MainVehicle.Dynamics.GetInteriorComponent<ITransfer>();
                    var dataBus = program.Scene.Resolve<IDataBusService>();
                    var chains = 0;
                    transfer.OnChains += () => chains++;
                    UnityHost.Run(2);
                    // With no lever pulled, the transfer case starts in 2H.
                    Assert.Equal((TransferState.TwoH, true), (transfer.TransferPosition, transfer.TwoH));

                    Device.SetButton(RewiredActions.Pickup_Transmission1, true);
                    Device.SetButton(RewiredActions.Special_Systems_DifferentialLock, true);
                    UnityHost.Run(2);
                    Assert.Equal((TransferState.FourH, true, false, true), (transfer.TransferPosition, transfer.FourH, transfer.TwoH, transfer.DifferentialBlock));
                    Device.SetButton(RewiredActions.Pickup_Transmission1, false);
                    Device.SetButton(RewiredActions.Pickup_Transmission2, true);
                    Device.Press(RewiredActions.Pickup_Chains);
                    UnityHost.Run(2);
                    // The first lever is released before the second, so the second alone gives 4L.
                    Assert.Equal((TransferState.FourL, true, false), (transfer.TransferPosition, transfer.FourL, transfer.FourH));
                    // One press of the chains fires them once.
                    Assert.Equal(1, chains);
                    Assert.Equal((TransferState.FourL, true, true), (dataBus.Read<TransferState>(DataBusKey.Transfer), dataBus.Read<bool>(DataBusKey.FourL), dataBus.Read<bool>(DataBusKey.DifferentialLock)));
                }
                finally
                {
                    ReInput.Reset();
                }
            }
        }

        // The breakdown buttons (the instructor's failures) break what the truck has and its breakdown controller tells
        // of each: a punctured tyre runs flat, a broken suspension loses its spring, a left mirror goes dark, an engine
        // failure cuts the fuel and stops the engine; a clutch failure blocks the manual gearbox (the free practice's
        // MANUAL; refused on an automatic one: SimulatorNetworkTests), and the repair-all button repairs them all.
        [Fact]
        public void TheBreakdownButtonsBreakTheTruckAndItsControllerTellsOfThem()
        {
            using (var program = new RunningProgram(true))
            {
                try
                {
                    program.StartFreePractice();
                    var userVehicle = program.Scene.Resolve<IVehicleService>().MainVehicle;
                    var truck = (MotorVehicle)userVehicle.Dynamics;
                    var controller = (VPVehicleController)truck.VehicleBase;
                    var breakdowns = userVehicle.BreakdownController;
                    var told = new List<string>();
                    breakdowns.OnBrokendown += b => told.Add("broken " + b.Id);
                    breakdowns.OnRepaired += b => told.Add("repaired " + b.Id);
                    var leftMirror = new List<bool>();
                    program.Scene.Resolve<IRearviewService>().OnLeftSwitched += on => leftMirror.Add(on);
                    Device.SetButton(RewiredActions.Vehicle_Key, true);
                    UnityHost.Run(3);
                    Device.SetButton(RewiredActions.Vehicle_Key, false);
                    // The engine is reported running at 800 rpm, so the key stands at Drive and an
                    // engine failure has an engine to stop.
                    Engine(controller.data, rpm: 800f, fuelRate: 0f, speed: 0f);
                    UnityHost.Run(2);

                    Device.Press(RewiredActions.Breakdown_Wheel_Puncture);
                    Device.Press(RewiredActions.Breakdown_Break_Suspension);
                    Device.Press(RewiredActions.Breakdown_Break_Left_Mirror);
                    // The punctured wheel 0 goes from a radius of 0.5 to 0.375 and from an
                    // adherent friction of 1 to 0.45; wheel 1 keeps its own.
                    Assert.Equal((0.375f, 0.45f), (controller.GetWheelRadius(0), controller.GetWheelTireFriction(0).settings.adherentFriction));
                    Assert.Equal((0.5f, 1f), (controller.GetWheelRadius(1), controller.GetWheelTireFriction(1).settings.adherentFriction));
                    // A broken suspension drops the front left spring rate to 0; repaired, it is
                    // 40000 again.
                    Assert.Equal(0f, controller.axles[0].leftWheel.springRate);
                    // The left mirror is switched off once.
                    Assert.Equal(new[] { false }, leftMirror);
                    Assert.Equal((int)IgnitionState.Drive, controller.data.Get(Channel.Input, InputData.Key));
                    Device.Press(RewiredActions.Breakdown_Break_Motor);
                    // An engine failure writes Off as the key on the bus.
                    Assert.Equal((int)IgnitionState.Off, controller.data.Get(Channel.Input, InputData.Key));

                    Device.Press(RewiredActions.Breakdown_Break_Clutch);
                    Assert.True(truck.GetInteriorComponent<IGearbox>().IsBlocked);

                    Device.Press(RewiredActions.Breakdown_FixAll);
                    // Ordered: the repairs come in a different order from the failures, with the
                    // left mirror last.
                    Assert.Equal(new[] { "broken Puncture", "broken SuspensionFailure", "broken LeftMirrorBroken", "broken EngineFailure", "broken ClutchBroken",
                        "repaired Puncture", "repaired SuspensionFailure", "repaired EngineFailure", "repaired ClutchBroken", "repaired LeftMirrorBroken" }, told);
                    Assert.False(truck.GetInteriorComponent<IGearbox>().IsBlocked);
                    Assert.Equal((0.5f, 1f), (controller.GetWheelRadius(0), controller.GetWheelTireFriction(0).settings.adherentFriction));
                    Assert.Equal(40000f, controller.axles[0].leftWheel.springRate);
                    Assert.Equal(new[] { false, true }, leftMirror);
                }
                finally
                {
                    ReInput.Reset();
                }
            }
        }

        // The gear lever of the automatic gearbox: the P R N D buttons and the mode shift set its mode; a sequential shift
        // in D switches to the temporary manual mode (M) and back to D after 10 s; the auto/manual button switches
        // to M and back; a manual gear button does nothing on an automatic gearbox.
        [Fact]
        public void TheGearLeverShiftsTheAutomaticGearboxInItsModes()
        {
            using (var program = new RunningProgram(true))
            {
                try
                {
                    program.StartFreePractice(("TRANSMISSION_TYPE", "AUTOMATIC"));
                    var truck = (MotorVehicle)program.Scene.Resolve<IVehicleService>().MainVehicle.Dynamics;
                    var bus = truck.VehicleBase.data;
                    var gearbox = truck.GetInteriorComponent<IGearbox>();
                    Assert.True(gearbox.IsAutomatic());
                    Assert.Equal((6, 1), (gearbox.ForwardGearCount, gearbox.ReverseGearCount));

                    Device.Press(RewiredActions.Gearbox_Reverse);
                    // Input channel 6 carries the automatic mode asked for, channel 7 the
                    // sequential shift (-1 down), and channel 5 the manual gear.
                    Assert.Equal((int)Gearbox.AutomaticGear.R, bus.Get(Channel.Input, 6));
                    // The gearbox takes the mode (as VPP reports it); one mode up is N.
                    bus.Set(Channel.Vehicle, 13, (int)Gearbox.AutomaticGear.R);
                    Device.Press(RewiredActions.Gearbox_AutomaticModeUp);
                    Assert.Equal((int)Gearbox.AutomaticGear.N, bus.Get(Channel.Input, 6));
                    Device.Press(RewiredActions.Gearbox_Gear3);
                    Assert.Equal((int)Gearbox.AutomaticGear.N, bus.Get(Channel.Input, 6));
                    // A manual gear button on an automatic gearbox leaves the mode and the manual
                    // gear at 0.
                    Assert.Equal(0, bus.Get(Channel.Input, 5));

                    Device.Press(RewiredActions.Gearbox_Drive);
                    bus.Set(Channel.Vehicle, 13, (int)Gearbox.AutomaticGear.D);
                    // One frame lets the gearbox take D before the sequential shift.
                    UnityHost.Frame();
                    Device.SetButton(RewiredActions.Gearbox_SecuencialGearDown, true);
                    UnityHost.Frame();
                    // Held, the down shift asks for M and a shift of -1 in the same frame.
                    Assert.Equal(((int)Gearbox.AutomaticGear.M, -1), (bus.Get(Channel.Input, 6), bus.Get(Channel.Input, 7)));
                    bus.Set(Channel.Vehicle, 13, (int)Gearbox.AutomaticGear.M);
                    Device.SetButton(RewiredActions.Gearbox_SecuencialGearDown, false);
                    UnityHost.Run(2);
                    Assert.True(gearbox.IsTemporalMode);
                    Device.Press(RewiredActions.Gearbox_Drive);
                    // In temporary mode the Drive button is ignored and M stays.
                    Assert.Equal((int)Gearbox.AutomaticGear.M, bus.Get(Channel.Input, 6));
                    // The 660 frames outlast the temporary mode's 10 s, after which the mode is
                    // back to D.
                    UnityHost.Run(11 * 60);
                    Assert.False(gearbox.IsTemporalMode);
                    Assert.Equal((int)Gearbox.AutomaticGear.D, bus.Get(Channel.Input, 6));

                    bus.Set(Channel.Vehicle, 13, (int)Gearbox.AutomaticGear.D);
                    Device.Press(RewiredActions.Gearbox_AutoManual);
                    Assert.Equal((int)Gearbox.AutomaticGear.M, bus.Get(Channel.Input, 6));
                    bus.Set(Channel.Vehicle, 13, (int)Gearbox.AutomaticGear.M);
                    Device.Press(RewiredActions.Gearbox_AutoManual);
                    Assert.Equal((int)Gearbox.AutomaticGear.D, bus.Get(Channel.Input, 6));
                }
                finally
                {
                    ReInput.Reset();
                }
            }
        }

        // What Vehicle Physics Pro's engine reports on the bus: engine speed, working, fuel rate, vehicle speed.
        private static void Engine(DataBus bus, float rpm, float fuelRate, float speed)
        {
            // The bus holds ints in thousandths: 600 rpm is stored as 600000 and 20 m/s as 20000.
            // Any rpm over zero counts as working.
            bus.Set(Channel.Vehicle, VehicleData.EngineRpm, (int)(rpm * 1000f));
            bus.Set(Channel.Vehicle, VehicleData.EngineWorking, rpm > 0f ? 1 : 0);
            bus.Set(Channel.Vehicle, VehicleData.EngineFuelRate, (int)(fuelRate * 1000f));
            bus.Set(Channel.Vehicle, VehicleData.Speed, (int)(speed * 1000f));
        }
    }
}
