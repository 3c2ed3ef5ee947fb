using System;
using Rewired;
using SMKsocratesCOMDLL;
using TellaDor.Host;
using TellaDor.Services.Infraction;
using UnityEngine;
using VehicleDynamics;
using VehiclePhysics;
using VehiclePhysics.Specialized;
using Xunit;
using Device = TellaDor.Tests.InputTests.Device;

namespace TellaDor.Tests
{
    // MS's own infractions (host/MiningInfractions.cs): the dumper parked with its dump body raised. What VPP would
    // report (the dump body's position, the speed) is set through its stand-in; the handbrake through the device.
    public class MiningInfractionsTests : IDisposable
    {
        public MiningInfractionsTests()
        {
            // SocratesServer's state is cleared before each test and again after it, so no request
            // or state carries over into the next test.
            SocratesServer.Reset();
        }

        public void Dispose()
        {
            SocratesServer.Reset();
            // The handbrake axis set through the device would otherwise still be pulled at the
            // start of the next test.
            ReInput.Reset();
        }

        // MS's free practice with the dumper: the handbrake on with the body raised counts the infraction once while
        // it lasts and again when committed anew; the body lowered (under 5 %) or the dumper moving faster than
        // 1 m/s with the handbrake on is not counted. MS's free practice with its wheel loader (no dump body) keeps the
        // product's infractions, without the dumper's detector; standing at its spawn point on Mineland's floor, it
        // commits none (no off-road).
        [Fact]
        public void TheDumperParkedWithItsBodyRaisedIsCountedButNotLoweredOrMoving()
        {
            using (var program = new RunningProgram(true, MachineryTests.ProductData(Mining.Product)))
            {
                program.StartFreePractice(("VEHICLE_TYPE", Machinery.Dumper));
                // This log line shows that the dumper adds exactly one detector. The wheel
                // loader's run below must not write it.
                Assert.Contains("[InfractionService] 1 infraction detectors", program.Log);
                var infractions = program.Scene.Resolve<IInfractionService>();
                var vehicle = program.Scene.Resolve<IVehicleService>().MainVehicle.Dynamics;
                var dumper = vehicle.VehicleBase.GetComponent<DumperControl>();

                // Parked, the body at 4 %: nothing; then raised to 30 % for a second.
                dumper.position = 0.04f;
                Device.SetAxis(RewiredActions.Vehicle_Handbrake, 1f);
                // With the body at 4 %, below the 5 % threshold, 30 frames with the handbrake on
                // count nothing.
                UnityHost.Run(30);
                Assert.Equal(0, infractions.Count(InfractionId.ParkWithBucketRaised));
                dumper.position = 0.3f;
                UnityHost.Run(60);
                Assert.Equal(1, infractions.Count(InfractionId.ParkWithBucketRaised));

                // Released, then on again with the body still up.
                Device.SetAxis(RewiredActions.Vehicle_Handbrake, 0f);
                UnityHost.Run(30);
                Device.SetAxis(RewiredActions.Vehicle_Handbrake, 1f);
                UnityHost.Run(30);
                // Releasing and pulling the handbrake again with the body up is a new infraction,
                // so the count goes from 1 to 2.
                Assert.Equal(2, infractions.Count(InfractionId.ParkWithBucketRaised));

                // Moving at 2 m/s with the handbrake pulled and the body up.
                Device.SetAxis(RewiredActions.Vehicle_Handbrake, 0f);
                // Speed is written in thousandths, so 2000 is 2 m/s, above the 1 m/s limit. The
                // handbrake pulled at that speed must not count.
                vehicle.VehicleBase.data.Set(Channel.Vehicle, VehicleData.Speed, 2000);
                UnityHost.Run(30);
                Device.SetAxis(RewiredActions.Vehicle_Handbrake, 1f);
                UnityHost.Run(30);
                Assert.Equal(2, infractions.Count(InfractionId.ParkWithBucketRaised));
                // The security total equals the two parking infractions, so nothing else in this
                // run counted under that category.
                Assert.Equal(2, infractions.Count(Category.Security));
            }

            using (var program = new RunningProgram(true, MachineryTests.ProductData(Mining.Product)))
            {
                program.StartFreePractice();
                Device.SetAxis(RewiredActions.Vehicle_Handbrake, 1f);
                UnityHost.Run(30);
                Assert.DoesNotContain("[InfractionService] 1 infraction detectors", program.Log);
                // No detector component exists in the wheel loader's scene, and it is never
                // mentioned in the log.
                Assert.Empty(UnityEngine.Object.FindObjectsOfType<ParkWithBucketRaisedInfraction>());
                Assert.DoesNotContain("ParkWithBucketRaised", program.Log);
                Assert.Equal(0, program.Scene.Resolve<IInfractionService>().Count(InfractionId.Offroad));
            }
        }
    }
}
