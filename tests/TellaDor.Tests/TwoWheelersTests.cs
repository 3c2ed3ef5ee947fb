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
    // The motorcycle of a free practice (VEHICLE_TYPE MOTORCYCLE) behind the checks, ridden through the Rewired device;
    // what Vehicle Physics Pro would compute (the speed) is set on its vehicle, as the engine would report it.
    public class TwoWheelersTests
    {
        // The kickstand switch holds the motorcycle: with it down the maneuver axis pushes nothing, with it up it pushes
        // the standing motorcycle forward. The lean axis leans the rider's body (up to its 17 degrees). Braking hard with
        // the front brake lever at walking speed is no fall; at 50 km/h the rider falls off (the body straightens), and the
        // get-up button puts the rider back on.
        [Fact]
        public void TheMotorcyclesKickstandLeanAndFallOffFollowTheRider()
        {
            // The practice starts inside the try, so an assertion failing while it starts still
            // reaches the reset in the finally.
            using (var program = new RunningProgram(true))
            {
                try
                {
                    program.StartFreePractice(("VEHICLE_TYPE", "MOTORCYCLE"));
                    var user = program.Scene.Resolve<IVehicleService>().MainVehicle;
                    var motorcycle = Assert.IsType<Motorcycle>(user.Dynamics);
                    var kickstand = motorcycle.GetInteriorComponent<IKickstand>();
                    var maneuver = motorcycle.GetInteriorComponent<IManeuver>();
                    var fallOff = motorcycle.GetInteriorComponent<IFallOff>();
                    var body = ((Component)user).transform.Find("RiderBody");

                    Device.SetButton(RewiredActions.Motorcycle_KickStand, true);
                    Device.SetAxis(RewiredActions.Motorcycle_Maneuver, 1f);
                    // The switch is held for five frames before the kickstand is read.
                    UnityHost.Run(5);
                    Assert.True(kickstand.IsMounted);
                    Assert.Equal(Vector3.zero, maneuver.ResultForce);
                    Device.SetButton(RewiredActions.Motorcycle_KickStand, false);
                    UnityHost.Run(5);
                    Assert.False(kickstand.IsMounted);
                    Assert.True(maneuver.ResultForce.z > 6f);
                    // The maneuver axis goes back to zero, so nothing pushes during the lean and
                    // brake steps.
                    Device.SetAxis(RewiredActions.Motorcycle_Maneuver, 0f);

                    Device.SetAxis(RewiredActions.Motorcycle_Lean, 1f);
                    UnityHost.Run(60);
                    // localEulerAngles reports a negative z as 360 minus its size, so the full
                    // lean to this side reads 360 - BodyMaxLean, within one decimal.
                    Assert.Equal(360f - TellaDor.Host.TwoWheelers.BodyMaxLean, body.localEulerAngles.z, 1);

                    var falls = 0;
                    // Subscribed before the braking, so the count holds only this fall: one,
                    // although the lever stays pulled for all 30 frames.
                    fallOff.OnFallOff += () => falls++;
                    Device.SetAxis(RewiredActions.Motorcycle_Lean, 0f);
                    motorcycle.VehicleBase.speed = 1f;
                    Device.SetAxis(RewiredActions.Motorcycle_FrontBrake, 1f);
                    UnityHost.Run(30);
                    Assert.False(fallOff.IsFallOff);
                    // VPP takes speed in m/s: 50 / 3.6 is about 13.89 m/s.
                    motorcycle.VehicleBase.speed = 50f / 3.6f;
                    UnityHost.Run(30);
                    Assert.True(fallOff.IsFallOff);
                    Assert.Equal(1, falls);
                    Assert.Equal(0f, body.localEulerAngles.z, 1);

                    Device.SetAxis(RewiredActions.Motorcycle_FrontBrake, 0f);
                    // The lever is released and the motorcycle stopped before the get-up, so no
                    // braking at speed runs while the rider gets back on.
                    motorcycle.VehicleBase.speed = 0f;
                    Device.Press(RewiredActions.Motorcycle_GetUp);
                    UnityHost.Run(30);
                    Assert.False(fallOff.IsFallOff);
                }
                finally
                {
                    // The device's buttons and axes set here are reset even when an assertion
                    // throws, so they do not reach the next test.
                    ReInput.Reset();
                }
            }
        }
    }
}
