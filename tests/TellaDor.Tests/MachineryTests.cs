using System;
using System.IO;
using System.Linq;
using AGXUnity;
using AGXUnity.Collide;
using SMKsocratesCOMDLL;
using TellaDor.Host;
using TellaDor.Services;
using UnityEngine;
using VehicleDynamics;
using VehicleDynamics.AGX;
using VehicleDynamics.ComponentBasedModel;
using VehicleDynamics.Input;
using VehiclePhysics;
using VehiclePhysics.Specialized;
using Xunit;
using Device = TellaDor.Tests.InputTests.Device;

namespace TellaDor.Tests
{
    // The machinery products behind the checks: LOGSIM's AGX forklift and Warehouse (host/LogSim.cs), MS's machines and
    // Mineland (host/Machinery.cs, host/Mining.cs), ST's ramp truck. AGX and VPP have no solver: what they would compute
    // (constraint angles and speeds, joints, engine state) and report (contacts, trigger messages) is set or sent here.
    public class MachineryTests : IDisposable
    {
        // Each test logs a new student in: the training server forgets the last one's session.
        public MachineryTests()
        {
            // The reset in both the constructor and Dispose means that no test sees a session from
            // a test that ran before it or after it.
            SocratesServer.Reset();
        }

        public void Dispose()
        {
            SocratesServer.Reset();
        }

        // A copy of the data whose Application.xml names the product.
        internal static string ProductData(string product)
        {
            return TempDataFolder.CopyOfData(product);
        }

        /// <summary>
        /// GameObject.Find returns null for a missing or inactive object, so a wrong name fails
        /// here with a NullReferenceException.
        /// </summary>
        private static T Part<T>(string name) where T : Component
        {
            return GameObject.Find(name).GetComponent<T>();
        }

        /// <summary>
        /// Stands in for the solver: the code under test reads the constraint's angle as if AGX had
        /// moved it there.
        /// </summary>
        private static void SetAngle(string constraint, double angle)
        {
            ((agx.Constraint1DOF)Part<AGXUnity.Constraint>(constraint).Native).Angle = angle;
        }

        // LOGSIM's free practice: the AGX forklift in the Warehouse, driven through the Rewired device. The key starts
        // its power train; forward gear and throttle set the drive axle's target speed (slow while the mast is down);
        // the mast levers move the lift, tilt and side shift (the lift locks at the top of its travel); the steering
        // wheel turns the drive wheel; the brake pedal (or no throttle) brakes the drive axle.
        [Fact]
        public void TheForkliftsPowerTrainMastSteeringAndBrakesRespondToItsControls()
        {
            using (var program = new RunningProgram(true, ProductData(LogSim.Product)))
            {
                program.StartFreePractice();
                var vehicle = program.Scene.Resolve<IVehicleService>().MainVehicle.Dynamics;
                Assert.IsType<ConfigurableVehicle>(vehicle);
                var powerTrain = vehicle.GetInteriorComponent<PowerTrainAGX>();
                var lifter = vehicle.GetInteriorComponent<ILifter>();
                var drive = Part<TargetSpeedController>("DriveAxle");
                var brake = Part<LockController>("DriveAxle");

                // Before the key is turned, lift input is ignored: the target speed stays 0 and
                // the lock holds the lift.
                Assert.False(powerTrain.IsWorking());
                Device.SetAxis(RewiredActions.LogSim_Lift, 1f);
                UnityHost.Run(2);
                Assert.Equal(0f, Part<TargetSpeedController>("LiftConstraint").Speed);
                Assert.True(Part<LockController>("LiftConstraint").Enable);
                Device.SetAxis(RewiredActions.LogSim_Lift, 0f);

                Device.SetButton(RewiredActions.Vehicle_Key1, true);
                UnityHost.Run(2);
                Assert.True(powerTrain.IsWorking());
                Assert.Equal(600f, powerTrain.Rpm());
                Assert.True(brake.Enable);
                // With the engine idling and no throttle, the axle is braked at 30% of the full
                // brake torque.
                Assert.Equal(0.3f * LogSim.MaxBrakeTorque, brake.ForceRange.Max, 3);

                Device.Press(RewiredActions.LogSim_GearboxModeF);
                Assert.Equal(GearboxAutomaticGear.D, vehicle.GetInteriorComponent<IGearboxExtended>().GetAutomaticMode());
                Device.SetAxis(RewiredActions.Vehicle_Throttle, 1f);
                UnityHost.Run(2);
                Assert.False(brake.Enable);
                // Converts km/h to the axle's rad/s: divide by 3.6 for m/s, then by the wheel
                // radius. For example, 3.6 km/h on a 0.5 m wheel gives 2 rad/s.
                Assert.Equal(LogSim.TurtleSpeed / 3.6f / LogSim.WheelRadius, drive.Speed, 3);
                ((agx.Constraint1DOF)Part<AGXUnity.Constraint>("DriveAxle").Native).CurrentSpeed = 6.0;
                UnityHost.Run(2);
                // The RPM follows the axle: 6 rad/s × 60 / 2π = 57.3 rev/min, floored to 57, × 20
                // = 1140.
                Assert.Equal(Mathf.Floor(6f * 60f / (2f * Mathf.PI)) * 20f, powerTrain.Rpm());

                Device.SetAxis(RewiredActions.LogSim_Lift, 0.5f);
                Device.SetAxis(RewiredActions.LogSim_Tilt, -1f);
                Device.SetAxis(RewiredActions.LogSim_SideShift, 1f);
                UnityHost.Run(2);
                // Half lever gives 0.15, so full lift speed is 0.3; full tilt and side shift give
                // 0.2, and the sign follows the lever.
                Assert.Equal(0.15f, Part<TargetSpeedController>("LiftConstraint").Speed, 3);
                Assert.False(Part<LockController>("LiftConstraint").Enable);
                Assert.Equal(-0.2f, Part<TargetSpeedController>("TiltConstraint").Speed, 3);
                Assert.Equal(0.2f, Part<TargetSpeedController>("SideShiftConstraint").Speed, 3);
                Assert.True(lifter.IsLifting);
                // With the lift at the top of its travel, the lift stops, the lock holds it at
                // MaxLift, and the drive target becomes MaxSpeed instead of TurtleSpeed.
                SetAngle("LiftConstraint", LogSim.MaxLift);
                UnityHost.Run(2);
                Assert.Equal(0f, Part<TargetSpeedController>("LiftConstraint").Speed);
                Assert.Equal((true, LogSim.MaxLift), (Part<LockController>("LiftConstraint").Enable, Part<LockController>("LiftConstraint").Position));
                Assert.Equal(LogSim.MaxSpeed / 3.6f / LogSim.WheelRadius, drive.Speed, 3);

                Device.SetAxis(RewiredActions.Vehicle_Wheel, 0.5f);
                UnityHost.Run(2);
                // Half wheel turns the drive wheel to -45°, so the steering angle has the opposite
                // sign of the wheel input.
                Assert.Equal(-45f * Mathf.Deg2Rad, Part<LockController>("Steering").Position, 3);

                Device.SetAxis(RewiredActions.Vehicle_Brake, 1f);
                UnityHost.Run(2);
                Assert.True(brake.Enable);
                Assert.Equal(LogSim.MaxBrakeTorque, brake.ForceRange.Max, 3);

                // The contacts that AGX reports: the chassis against the shelving is a collision of the vehicle with
                // furniture; the tines on the floor touch the ground; on a pallet, the pallet is loaded once the lifter
                // holds its mass (as the lifter's value on the data bus) and unloaded when they part. A contact of two
                // other objects is none of the forklift's.
                var simulation = Simulation.Instance.Native;
                var fork = (FLLiftAGX)lifter;
                var pallet = GameObject.Find("Pallet Empty AGX(Clone)");
                Tags[] collision = null;
                GameObject loaded = null, unloaded = null;
                ((VehicleDynamics.Components.AlgoryxVehicleRigidbody)vehicle.GetInteriorComponent<IVehicleRigidbody>()).OnAlgoryxCollision += (c, tags) => collision = tags;
                fork.OnPalletLoad += p => loaded = p;
                fork.OnPalletUnload += p => unloaded = p;
                Func<string, agxCollide.Geometry> geometry = name => GameObject.Find(name).GetComponent<Shape>().NativeGeometry;
                // Floor against shelving involves no forklift geometry, so no collision is raised.
                simulation.ReportImpact(1.0, new agxCollide.GeometryContact(geometry("Floor"), geometry("Shelving")));
                Assert.Null(collision);
                simulation.ReportImpact(1.0, new agxCollide.GeometryContact(geometry("Chassis"), geometry("Shelving")));
                Assert.Equal(new[] { Tags.Furniture }, collision);
                // The floor comes first in the contact and second in the separation: the order of
                // the two geometries does not matter.
                simulation.ReportImpact(2.0, new agxCollide.GeometryContact(geometry("Floor"), geometry("RightTine")));
                Assert.True(fork.IsTouchingGround);
                simulation.ReportSeparation(2.5, new agxCollide.GeometryPair(geometry("RightTine"), geometry("Floor")));
                Assert.False(fork.IsTouchingGround);
                var forkOnPallet = new agxCollide.GeometryPair(geometry("Fork"), pallet.GetComponent<Shape>().NativeGeometry);
                simulation.ReportImpact(3.0, new agxCollide.GeometryContact(forkOnPallet.first, forkOnPallet.second));
                var bus = program.Scene.Resolve<IDataBusService>();
                // A mass of 10 on the bus does not count as a loaded pallet; 350 does. The contact
                // alone is not enough.
                bus.Write(DataBusKey.MassLoaded, 10f);
                Assert.Null(loaded);
                bus.Write(DataBusKey.MassLoaded, 350f);
                Assert.Same(pallet, loaded);
                simulation.ReportSeparation(4.0, forkOnPallet);
                Assert.Same(pallet, unloaded);
            }
        }
    
        // The Warehouse's AGX objects: the scene objects service has its dynamic objects manager create the pallets
        // and the cone that the scene's descriptors place (at their places, each pallet with its descriptor's way of
        // telling that it was moved; the icons hidden). A loading area tells a pallet that it is in it: the first is
        // its loading area, another one its unloading area, which a pallet placed to tell it (LOADING_UNLOADING_ZONE_MODE)
        // tells the service; a pallet placed to tell when moved far (the default ZONE_MODE) does not. A contact of
        // a loading area with the floor is no pallet's.
        [Fact]
        public void ThePalletsAndTheConeArePlacedAndTheLoadingAreasTellThePalletsWhereTheyAre()
        {
            using (var program = new RunningProgram(true, ProductData(LogSim.Product)))
            {
                program.StartFreePractice();
                // Gives the dynamic objects manager frames to create the descriptors' objects.
                UnityHost.Run(5);
                // Ordered by x, so index 0 is the pallet at -1 m and index 1 the one at +1 m.
                var pallets = UnityEngine.Object.FindObjectsOfType<Tellador.DynamicObject.AGX.PalletSet>().OrderBy(p => p.transform.position.x).ToArray();
                Assert.Equal(new[] { LogSim.LoadingAreaA + new Vector3(-1f, 0.1f, 0f), LogSim.LoadingAreaA + new Vector3(1f, 0.1f, 0f) }, pallets.Select(p => p.transform.position));
                Assert.Equal(new[] { TellaDor.Cargo.CargoMovedNotificationMode.ZONE_MODE, TellaDor.Cargo.CargoMovedNotificationMode.LOADING_UNLOADING_ZONE_MODE }, pallets.Select(p => p.NotificationMode));
                Assert.Equal(new Vector3(0f, 0f, 15f), GameObject.Find("ConeAGX_PF(Clone)").transform.position);
                // The first child of the place is its icon, which is hidden once the pallet is
                // placed.
                Assert.False(GameObject.Find("PalletPlace1").transform.GetChild(0).gameObject.activeSelf);

                var simulation = Simulation.Instance.Native;
                Func<GameObject, agxCollide.Geometry> geometry = o => o.GetComponent<Shape>().NativeGeometry;
                var areaA = geometry(GameObject.Find("LoadingAreaA"));
                var areaB = geometry(GameObject.Find("LoadingAreaB"));
                // Reported before the pallets, so the single log line checked below shows this
                // contact logged nothing.
                simulation.ReportImpact(1.0, new agxCollide.GeometryContact(geometry(GameObject.Find("Floor")), areaA));
                foreach (var pallet in pallets)
                {
                    var palletGeometry = geometry(pallet.gameObject);
                    simulation.ReportImpact(1.0, new agxCollide.GeometryContact(palletGeometry, areaA));
                    simulation.ReportSeparation(2.0, new agxCollide.GeometryPair(palletGeometry, areaA));
                    simulation.ReportImpact(3.0, new agxCollide.GeometryContact(palletGeometry, areaB));
                }
                // Both pallets record A as the loading area and B as the unloading area, whatever
                // their notification mode.
                Assert.Equal(new[] { ("A", "B"), ("A", "B") }, pallets.Select(p => (p.LoadingArea, p.UnloadingArea)));
                // Only the LOADING_UNLOADING_ZONE_MODE pallet reports its unloading to the
                // service.
                Assert.Single(program.Log, l => l.StartsWith("SceneObjectsService Pallet"));
                Assert.Contains("SceneObjectsService Pallet [Pallet Empty AGX(Clone)] unloaded: loaded in [A], unloaded in [B]", program.Log);
                simulation.ReportSeparation(4.0, new agxCollide.GeometryPair(geometry(pallets[1].gameObject), areaB));
                // Leaving the unloading area clears the area to an empty string.
                Assert.Equal("", pallets[1].UnloadingArea);
            }
        }

        // The AGX simulation's settings that the Warehouse's components apply: the solver's iterations and warm
        // starting (SimulationSettings), the surfaces' friction and roughness (MaterialPropertiesAGX), and, when its
        // values are to be updated, their roughness and viscosity again.
        [Fact]
        public void TheWarehouseAppliesTheSolverAndMaterialSettingsToTheAgxSimulation()
        {
            using (var program = new RunningProgram(true, ProductData(LogSim.Product)))
            {
                program.StartFreePractice();
                var simulation = Simulation.Instance.Native;
                // The AGX solver getters return ulong, so the expected counts are cast to match.
                Assert.Equal(((ulong)LogSim.RestingIterations, (ulong)LogSim.DryFrictionIterations, true),
                    (simulation.getSolver().getNumRestingIterations(), simulation.getSolver().getNumDryFrictionIterations(), simulation.getDynamicsSystem().getEnableContactWarmstarting()));
                var materials = UnityEngine.Object.FindObjectOfType<MaterialPropertiesAGX>();
                // The order here must match the order of LogSim.Roughness, since the two are
                // compared element by element.
                var surfaces = new[] { materials.wood, materials.steel, materials.box, materials.ground, materials.rearTire, materials.frontTire }.Select(m => m.Native.getSurfaceMaterial()).ToArray();
                Assert.All(surfaces, surface => Assert.True(surface.getFrictionEnabled()));
                // The roughness values pass from float to double, so exact equality would fail;
                // the comparer allows a 1e-5 difference.
                Assert.Equal(LogSim.Roughness.Select(r => (double)r), surfaces.Select(surface => surface.getRoughness()), new DoubleComparer());
                // Viscosity is still 0 until an update is requested.
                Assert.Equal(0.0, surfaces[0].getViscosity());

                materials.roughnessWood = 0.6f;
                materials.updateValues = true;
                // The update is applied on the next frame, and the flag is then cleared, so it is
                // applied once per request.
                UnityHost.Frame();
                Assert.Equal((0.6, Math.Round(LogSim.WoodViscosity, 3), Math.Round(LogSim.SteelViscosity, 3)), (Math.Round(surfaces[0].getRoughness(), 3), Math.Round(surfaces[0].getViscosity(), 3), Math.Round(surfaces[1].getViscosity(), 3)));
                Assert.False(materials.updateValues);
            }
        }

        private class DoubleComparer : System.Collections.Generic.IEqualityComparer<double>
        {
            public bool Equals(double x, double y) => Math.Abs(x - y) < 1e-5;
            /// <summary>
            /// A constant hash sends every pair to Equals, because a tolerance-based equality
            /// cannot have a matching hash.
            /// </summary>
            public int GetHashCode(double obj) => 0;
        }
    
        // MS's machines, one free practice each (VEHICLE_TYPE), driven through the Rewired device; VPP's machinery
        // controls get the levers' inputs once the engine works (the wheel loader's bucket lock holds the bucket), and
        // where VPP would move the joints (set here on their transforms) the animation handlers turn the graphic
        // axes and point the cylinders. The wheel loader's and dumper's engines are VPP's (their state set on its data
        // bus, as it reports it); the tracked machines' starts after the key is held 1.5 s at ignition. The driver's
        // camera sits in the machine's driving seat.
        [Fact]
        public void TheMachinesControlsReachVppAndTheirPartsFollowTheJoints()
        {
            using (var program = new RunningProgram(true, ProductData(Mining.Product)))
            {
                program.StartFreePractice(("VEHICLE_TYPE", Machinery.WheelLoader));
                Assert.Equal("DrivingPivot", program.Scene.Resolve<IAWSCameraService>().MainCamera.parent.name);
                var vehicle = program.Scene.Resolve<IVehicleService>().MainVehicle.Dynamics;
                var loader = vehicle.VehicleBase.GetComponent<WheelLoaderControl>();
                Device.SetAxis(RewiredActions.Machinery_Boom, 0.5f);
                Device.SetAxis(RewiredActions.Machinery_Bucket, -1f);
                UnityHost.Run(2);
                // The lever inputs reach VPP only once the engine works, so both stay 0 here.
                Assert.Equal((0f, 0f), (loader.boomInput, loader.bucketInput));
                vehicle.VehicleBase.data.Set(Channel.Vehicle, VehicleData.EngineWorking, 1);
                UnityHost.Run(2);
                Assert.Equal((0.5f, -1f), (loader.boomInput, loader.bucketInput));
                Device.SetButton(RewiredActions.Machinery_BucketLocked, true);
                UnityHost.Run(2);
                // The bucket lock zeroes the bucket input only; the boom keeps its input.
                Assert.Equal((0.5f, 0f), (loader.boomInput, loader.bucketInput));
                Device.SetButton(RewiredActions.Machinery_BucketLocked, false);
                Device.SetAxis(RewiredActions.Machinery_Boom, 0f);
                Device.SetAxis(RewiredActions.Machinery_Bucket, 0f);
                // Device values persist across exercises, so the levers are zeroed before each
                // practice ends.
                program.EndExercise();

                program.StartFreePractice(("VEHICLE_TYPE", Machinery.Dumper));
                vehicle = program.Scene.Resolve<IVehicleService>().MainVehicle.Dynamics;
                var dumper = vehicle.VehicleBase.GetComponent<DumperControl>();
                vehicle.VehicleBase.data.Set(Channel.Vehicle, VehicleData.EngineWorking, 1);
                Device.SetAxis(RewiredActions.Machinery_Dump, 1f);
                // Stands in for VPP moving the joint; the animation handler should copy this
                // rotation to the graphic axis.
                dumper.dumpBodyJoint.localRotation = Quaternion.Euler(-40f, 0f, 0f);
                UnityHost.Run(2);
                Assert.Equal(1f, dumper.input);
                var body = UnityEngine.Object.FindObjectOfType<DumperDescriptor>();
                // localEulerAngles reports angles from 0 to 360, so -40° reads as 320; subtracting
                // 360 recovers it.
                Assert.Equal(-40f, body.dumpAxis.localEulerAngles.x - 360f, 2);
                var cylinder = body.telescopicCylinder;
                Assert.Equal(1f, Vector3.Distance(cylinder.axis.position, cylinder.pistons[0].t.position), 3);
                // The piston sits one unit from the cylinder's axis, straight along its forward
                // direction.
                Assert.Equal(0f, Vector3.Distance(cylinder.axis.position + cylinder.axis.forward, cylinder.pistons[0].t.position), 4);
                Device.SetAxis(RewiredActions.Machinery_Dump, 0f);
                program.EndExercise();

                program.StartFreePractice(("VEHICLE_TYPE", Machinery.Excavator));
                vehicle = program.Scene.Resolve<IVehicleService>().MainVehicle.Dynamics;
                var tracks = (VPTrackedVehicleController)vehicle.VehicleBase;
                var excavator = tracks.GetComponent<ExcavatorControl>();
                Device.SetButton(RewiredActions.Vehicle_Key1, true);
                Device.SetButton(RewiredActions.Vehicle_Key2, true);
                Device.SetAxis(RewiredActions.Machinery_LeftTrack, 1f);
                Device.SetAxis(RewiredActions.Machinery_Swing, 0.5f);
                UnityHost.Run(30);
                // After 30 runs with the key held, the engine has not started yet, so the levers
                // do nothing.
                Assert.Equal((0f, 0f), (tracks.leftTrackInput, excavator.swingInput));
                UnityHost.Run(90);
                // Key2 is released after 120 runs in all; Key1 stays on.
                Device.SetButton(RewiredActions.Vehicle_Key2, false);
                Device.SetAxis(RewiredActions.Machinery_RightTrack, -0.5f);
                Device.SetAxis(RewiredActions.Machinery_Stick, -1f);
                // The joint is rotated by hand; the descriptor's axis and cylinder must follow it.
                excavator.boomJoint.localRotation = Quaternion.Euler(-30f, 0f, 0f);
                UnityHost.Run(3);
                Assert.True(vehicle.GetInteriorComponent<IEngine>().IsWorking());
                Assert.Equal((1f, -1f, 0.5f, -1f), (tracks.leftTrackInput, tracks.rightTrackInput, excavator.swingInput, excavator.stickInput));
                var arm = UnityEngine.Object.FindObjectOfType<ExcavatorDescriptor>();
                Assert.Equal(-30f, arm.boomAxis.localEulerAngles.x - 360f, 2);
                Assert.Equal(0f, Vector3.Distance(arm.boomCylinder.link.position, arm.boomCylinder.piston.position), 4);
                Assert.Equal(0f, Vector3.Angle(arm.boomCylinder.axis.forward, arm.boomCylinder.link.position - arm.boomCylinder.axis.position), 1);
                // SetAxis also releases the Key1 button here.
                foreach (var action in new[] { RewiredActions.Vehicle_Key1, RewiredActions.Machinery_LeftTrack, RewiredActions.Machinery_RightTrack, RewiredActions.Machinery_Swing, RewiredActions.Machinery_Stick })
                {
                    Device.SetAxis(action, 0f);
                }
                program.EndExercise();

                program.StartFreePractice(("VEHICLE_TYPE", Machinery.Bulldozer));
                vehicle = program.Scene.Resolve<IVehicleService>().MainVehicle.Dynamics;
                // The bulldozer carries two WheelLoaderControl components, told apart by joint
                // position: the blade in front (z > 0) and the ripper behind. Single throws unless
                // exactly one matches.
                var blade = vehicle.VehicleBase.GetComponents<WheelLoaderControl>().Single(c => c.boomJoint.localPosition.z > 0f);
                var ripper = vehicle.VehicleBase.GetComponents<WheelLoaderControl>().Single(c => c.boomJoint.localPosition.z < 0f);
                Device.SetButton(RewiredActions.Vehicle_Key1, true);
                Device.SetButton(RewiredActions.Vehicle_Key2, true);
                UnityHost.Run(120);
                Device.SetButton(RewiredActions.Vehicle_Key2, false);
                Device.SetAxis(RewiredActions.Machinery_BladeLift, 1f);
                Device.SetAxis(RewiredActions.Machinery_BladeTilt, -0.5f);
                Device.SetAxis(RewiredActions.Machinery_RipperLift, -1f);
                blade.boomJoint.localRotation = Quaternion.Euler(15f, 0f, 0f);
                ripper.boomJoint.localRotation = Quaternion.Euler(-20f, 0f, 0f);
                UnityHost.Run(3);
                // The blade's bucket input carries the blade tilt lever.
                Assert.Equal((1f, -0.5f, -1f), (blade.boomInput, blade.bucketInput, ripper.boomInput));
                Assert.Equal(15f, UnityEngine.Object.FindObjectOfType<MachineryBladeDescriptor>().liftAngle.localEulerAngles.x, 2);
                var ripperParts = UnityEngine.Object.FindObjectOfType<RipperDescriptor>();
                Assert.Equal(-20f, ripperParts.liftAngle.localEulerAngles.x - 360f, 2);
                Assert.Equal(0f, Vector3.Distance(ripperParts.liftCylinder.link.position, ripperParts.liftCylinder.piston.position), 4);
                foreach (var action in new[] { RewiredActions.Vehicle_Key1, RewiredActions.Machinery_BladeLift, RewiredActions.Machinery_BladeTilt, RewiredActions.Machinery_RipperLift })
                {
                    Device.SetAxis(action, 0f);
                }
                program.EndExercise();

                // The backhoe loader: the boom lever moves the arm of the seat's side; the seat button turns the seat
                // and takes the cargo to the back bucket.
                program.StartFreePractice(("VEHICLE_TYPE", Machinery.BackhoeLoader));
                vehicle = program.Scene.Resolve<IVehicleService>().MainVehicle.Dynamics;
                loader = vehicle.VehicleBase.GetComponent<WheelLoaderControl>();
                excavator = vehicle.VehicleBase.GetComponent<ExcavatorControl>();
                vehicle.VehicleBase.data.Set(Channel.Vehicle, VehicleData.EngineWorking, 1);
                Device.SetAxis(RewiredActions.Machinery_Boom, 0.5f);
                UnityHost.Run(2);
                // With the seat facing front, the boom lever drives the loader arm; after the seat
                // turns, it drives the excavator arm.
                Assert.Equal((0.5f, 0f), (loader.boomInput, excavator.boomInput));
                Device.Press(RewiredActions.Machinery_BackhoeMode);
                Assert.Equal(BackhoeLoader.SeatPositionType.back, vehicle.GetInteriorComponent<IBackhoeLoader>().SeatPosition);
                Assert.Equal((0f, 0.5f), (loader.boomInput, excavator.boomInput));
                var load = (CargoManager)vehicle.GetInteriorComponent<ICargo>();
                // Turning the seat moves the cargo under the back bucket, with a payload of 500.
                Assert.Equal(("BackBucket", 500f), (load.Cargo.transform.parent.name, load.Payload));
                var stabilizers = vehicle.VehicleBase.GetComponent<StabilizersControl>();
                // Moving the stabilizer joint by hand; the descriptor's axis must end up at the
                // same position.
                stabilizers.rightStabilizer.joint.position += Vector3.down * 0.5f;
                excavator.stickJoint.localRotation = Quaternion.Euler(25f, 0f, 0f);
                UnityHost.Run(2);
                var backhoe = UnityEngine.Object.FindObjectOfType<BackhoeLoaderDescriptor>();
                Assert.Equal(0f, Vector3.Distance(stabilizers.rightStabilizer.joint.position, backhoe.RightStabilizerAxis.position), 4);
                Assert.Equal(25f, backhoe.ExcavatorStickAxis.localEulerAngles.x, 2);
                Device.SetAxis(RewiredActions.Machinery_Boom, 0f);
                program.EndExercise();
            }
        }
    
        // MS's free practice: the wheel loader in Mineland. The instructor's cargo buttons (what the instructor post
        // sends as Rewired actions) fill the bucket's sand; the user's cargo container sets the vehicle's load to the
        // bucket's share. Unloading over an unload zone (the zones the bucket's trigger is in, as the engine reports
        // its trigger messages) counts the tonnes unloaded on it in the scenery's cargo accounting: sand on the sand
        // pile, anything in the crusher, a dumper's body up to its capacity; sand over the rock pile is not counted.
        [Fact]
        public void TheBucketsCargoSetsTheLoadAndTheTonnesUnloadedAreCountedPerZone()
        {
            using (var program = new RunningProgram(true, ProductData(Mining.Product)))
            {
                program.StartFreePractice();
                UnityHost.Run(2);
                var vehicle = program.Scene.Resolve<IVehicleService>().MainVehicle;
                var cargo = vehicle.Dynamics.GetInteriorComponent<ICargo>();
                var accounting = program.Scene.Resolve<IMiningOperationsService>().GetCargoManager();
                var checker = vehicle.GetComponentInVehicle<UnloadZoneChecker>();
                // SendMessage stands in for the engine's trigger callbacks.
                Action<string> enter = zone => checker.SendMessage("OnTriggerEnter", GameObject.Find(zone).GetComponent<Collider>());
                Action<string> exit = zone => checker.SendMessage("OnTriggerExit", GameObject.Find(zone).GetComponent<Collider>());

                Device.Press(RewiredActions.Cargo_Weight100);
                // Filling the bucket takes frames; 150 runs are enough to reach a full bucket.
                UnityHost.Run(150);
                Assert.Equal(1f, cargo.FillLevel(), 3);
                Assert.Equal(Mining.BucketPayload, cargo.LoadWeight, 1);

                enter("SandPile");
                Device.Press(RewiredActions.Cargo_Weight25);
                UnityHost.Run(150);
                Assert.Equal(0.25f, cargo.FillLevel(), 3);
                // Going from full to 0.25 unloads 0.75 of a bucket, counted as 2.25 t, so a full
                // bucket counts as 3 t.
                Assert.Equal(2.25f, accounting.SandUnloadedOnGround, 3);
                exit("SandPile");

                enter("RockPile");
                Device.Press(RewiredActions.Cargo_Weight0);
                // Sand over the rock pile is not counted as rocks; the count updates on the press
                // itself, with no frames run.
                Assert.Equal(0f, accounting.RocksUnloadedOnGround);
                exit("RockPile");

                Device.Press(RewiredActions.Cargo_Weight100);
                enter("Crusher");
                Device.Press(RewiredActions.Cargo_Weight50);
                // Going from 1 to 0.5 is half a bucket: 0.5 × 3 t = 1.5 t.
                Assert.Equal(1.5f, accounting.MaterialUnloadedOnCrusher, 3);
                exit("Crusher");
                Device.Press(RewiredActions.Cargo_Weight100);
                enter("SandDumperBody");
                Device.Press(RewiredActions.Cargo_Weight0);
                // Capacity is divided by 1000 because the accounting is in tonnes; only the
                // dumper's capacity is counted, not the full bucket.
                Assert.Equal(Mining.DumperCapacity / 1000f, accounting.SandUnloadedOnDumper, 3);
                // The ground total is unchanged: unloading into the dumper is counted separately.
                Assert.Equal(2.25f, accounting.SandUnloadedOnGround, 3);
            }
        }
    
        // The ramp truck (ST's free practice with VEHICLE_TYPE RAMP_TRUCK): the secondary doors' button opens its back
        // doors and the ramp extends (out and down, the brakes held while it is out); the button closes them and the
        // ramp retracts. A ramp that touches something while extending (its trigger's message, as the engine sends
        // it) goes back in.
        [Fact]
        public void TheRampExtendsWithTheBackDoorsAndRetractsWhenItTouchesSomething()
        {
            using (var program = new RunningProgram(true))
            {
                program.StartFreePractice(("VEHICLE_TYPE", Machinery.RampTruck));
                var vehicle = program.Scene.Resolve<IVehicleService>().MainVehicle.Dynamics;
                var ramp = (RampControl)vehicle.GetInteriorComponent<IRampControl>();
                var doors = vehicle.GetInteriorComponent<IDoorCollection>();
                var brakes = (VehicleBrakes)vehicle.GetInteriorComponent<IVehicleBrakes>();
                // Start position, used to measure how far the ramp travels.
                var start = ramp.LocalPosition;

                Device.Press(RewiredActions.Special_Systems_SecondaryDoors);
                // The doors open on the press itself; the ramp needs frames to extend.
                Assert.True(doors.IsSecondaryDoorsOpen());
                UnityHost.Run(150);
                Assert.Equal((RampControl.State.Extended, true), (ramp.MainState, brakes.IsBlocked));
                Assert.Equal(Machinery.RampLength, Vector3.Distance(start, ramp.LocalPosition), 3);
                Assert.Equal(Machinery.RampAngle, ramp.LocalRotation.eulerAngles.x, 2);

                Device.Press(RewiredActions.Special_Systems_SecondaryDoors);
                UnityHost.Run(150);
                Assert.Equal((RampControl.State.Retracted, false, false), (ramp.MainState, brakes.IsBlocked, doors.IsSecondaryDoorsOpen()));

                Device.Press(RewiredActions.Special_Systems_SecondaryDoors);
                UnityHost.Run(60);
                // 60 runs leave the ramp partway out, so the contact below happens while it is
                // still extending.
                Assert.Equal(RampControl.State.Extending, ramp.MainState);
                var obstacle = new GameObject("Bollard").AddComponent<BoxCollider>();
                // Any collider entering the ramp's trigger reverses the ramp; here a new box is
                // enough.
                GameObject.Find("RampCollider").SendMessage("OnTriggerEnter", obstacle);
                UnityHost.Run(2);
                Assert.Equal(RampControl.State.Retracting, ramp.MainState);
            }
        }
    }
}
