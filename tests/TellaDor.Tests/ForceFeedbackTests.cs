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
        // it: 250 km/h, then 180 km/h; the bus holds mm/s); a blowout of the left tyre (its breakdown button) changes the wheel's tyre pressures and the road's feel,
        // and the repair gives back the default feeling.
        [Fact]
        public void TheSteeringWheelsForcesFollowTheTrucksSpeedAndBlowout()
        {
            BabelDevice.Connected = true;
            try
            {
                using (var program = new RunningProgram(true, setUp: () => { BabelDevice.Sent.Clear(); BabelDevice.Values.Clear(); }))
                {
                    program.StartFreePractice();
                    var truck = (MotorVehicle)program.Scene.Resolve<IVehicleService>().MainVehicle.Dynamics;
                    truck.VehicleBase.data.Set(Channel.Vehicle, VehicleData.Speed, 69445);
                    UnityHost.Run(10);
                    Assert.StartsWith("FFB_updateDynamicParameters 1 ", BabelDevice.Sent.Last(c => c.StartsWith("FFB_updateDynamicParameters")));
                    truck.VehicleBase.data.Set(Channel.Vehicle, VehicleData.Speed, 50000);
                    UnityHost.Run(10);
                    Assert.StartsWith("FFB_updateDynamicParameters 0.9 ", BabelDevice.Sent.Last(c => c.StartsWith("FFB_updateDynamicParameters")));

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
    }
}
