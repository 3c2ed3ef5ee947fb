using System.Linq;
using Rewired;
using TellaDor.Services;
using UnityEngine;
using VehicleDynamics;
using VehiclePhysics;
using Xunit;
using Device = TellaDor.Tests.InputTests.Device;

namespace TellaDor.Tests
{
    // The steering wheel's force feedback (the Babel board plugged in) in a free practice behind the checks.
    public class ForceFeedbackTests
    {
        // The wheel's self-aligning torque follows the truck's speed up to its full force at 200 km/h (and no more above
        // it: 250 km/h, then 180 km/h; the bus holds mm/s); a blowout of the left tyre (its breakdown button) changes the
        // wheel's tyre pressures and the road's feel, and the repair gives back the default feeling.
        [Fact]
        public void TheSteeringWheelsForcesFollowTheTrucksSpeedAndBlowout()
        {
            // Connected before the program is built, and cleared in the finally so the next tests
            // run without the board.
            BabelDevice.Connected = true;
            try
            {
                // Empties what the boards recorded, so the checks see only this program's
                // commands.
                using (var program = new RunningProgram(true, setUp: () => { BabelDevice.Sent.Clear(); BabelDevice.Values.Clear(); }))
                {
                    program.StartFreePractice();
                    var truck = (MotorVehicle)program.Scene.Resolve<IVehicleService>().MainVehicle.Dynamics;
                    // 69445 mm/s is 250 km/h, above 200 km/h, so the torque stays at its full 1.
                    truck.VehicleBase.data.Set(Channel.Vehicle, VehicleData.Speed, 69445);
                    UnityHost.Run(10);
                    Assert.StartsWith("FFB_updateDynamicParameters 1 ", BabelDevice.Sent.Last(c => c.StartsWith("FFB_updateDynamicParameters")));
                    truck.VehicleBase.data.Set(Channel.Vehicle, VehicleData.Speed, 50000);
                    UnityHost.Run(10);
                    // 50000 mm/s is 180 km/h: 180 / 200 gives 0.9.
                    Assert.StartsWith("FFB_updateDynamicParameters 0.9 ", BabelDevice.Sent.Last(c => c.StartsWith("FFB_updateDynamicParameters")));

                    // Cleared so only the blowout's commands are compared, in their order: the
                    // wheel's first, then the road's.
                    BabelDevice.Sent.Clear();
                    Device.Press(RewiredActions.Breakdown_Blowout_Left_Tire);
                    Assert.Equal(new[] { "FFB_updateWheelParameters 0.35 0.5 0.5", "FFB_updateRoadParameters 0.5 0.4" },
                        BabelDevice.Sent.Where(c => c.StartsWith("FFB_updateWheel") || c.StartsWith("FFB_updateRoad")));
                    BabelDevice.Sent.Clear();
                    Device.Press(RewiredActions.Breakdown_FixAll);
                    Assert.Contains("FFB_updateWheelParameters 0.5 0.5 0.5", BabelDevice.Sent);
                }
            }
            finally
            {
                BabelDevice.Connected = false;
                ReInput.Reset();
            }
        }

        // The motorcycle (VEHICLE_TYPE MOTORCYCLE) with the Babel board and the platform: the handlebar's torque follows
        // its speed against its top speed (120 km/h: 36, 90, and 180 km/h, which stays at full force), the platform
        // rumbles with its running engine, and stops once the rider falls off (hard front braking at 50 km/h).
        [Fact]
        public void TheMotorcyclesHandlebarFollowsItsSpeedAndItsRumbleStopsWhenTheRiderFallsOff()
        {
            BabelDevice.Connected = Platform3DOFDevice.Connected = true;
            try
            {
                using (var program = new RunningProgram(true, setUp: () => { BabelDevice.Sent.Clear(); Platform3DOFDevice.Sent.Clear(); }))
                {
                    program.StartFreePractice(("VEHICLE_TYPE", "MOTORCYCLE"));
                    var motorcycle = (Motorcycle)program.Scene.Resolve<IVehicleService>().MainVehicle.Dynamics;
                    motorcycle.VehicleBase.data.Set(Channel.Vehicle, VehicleData.EngineRpm, 4000 * 1000);
                    motorcycle.VehicleBase.data.Set(Channel.Vehicle, VehicleData.EngineWorking, 1);
                    // Speeds in mm/s against the 120 km/h top speed: 10000 is 36 km/h (0.3), 25000
                    // is 90 km/h (0.75), 50000 is 180 km/h, which stays at 1.
                    foreach (var (speed, torque) in new[] { (10000, "0.3"), (25000, "0.75"), (50000, "1") })
                    {
                        motorcycle.VehicleBase.data.Set(Channel.Vehicle, VehicleData.Speed, speed);
                        UnityHost.Run(3);
                        Assert.Equal($"FFB_updateDynamicParameters {torque} 0 0 0 0", BabelDevice.Sent.Last());
                    }
                    Assert.StartsWith("PlayRumble3DOF 2 ", Platform3DOFDevice.Sent.Last(c => c.Contains("Rumble")));

                    // The vehicle's own speed in m/s: 50 km/h is about 13.9 m/s, at which full
                    // front braking throws the rider off.
                    motorcycle.VehicleBase.speed = 50f / 3.6f;
                    Device.SetAxis(RewiredActions.Motorcycle_FrontBrake, 1f);
                    UnityHost.Run(30);
                    Assert.True(motorcycle.GetInteriorComponent<IFallOff>().IsFallOff);
                    Assert.Equal("StopRumble3DOF", Platform3DOFDevice.Sent.Last(c => c.Contains("Rumble")));
                }
            }
            finally
            {
                // Both devices are cleared even when a check fails.
                BabelDevice.Connected = Platform3DOFDevice.Connected = false;
                ReInput.Reset();
            }
        }
    }
}
