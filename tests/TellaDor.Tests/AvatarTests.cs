using System.Linq;
using Rewired;
using TellaDor.Services;
using UnityEngine;
using VehicleDynamics;
using Xunit;
using Device = TellaDor.Tests.InputTests.Device;

namespace TellaDor.Tests
{
    // The avatar behaviours of the user vehicles (what their graphic parts do after the physics) in a free practice behind
    // the checks; what Vehicle Physics Pro would compute (the wheels' suspension) is set on its vehicle.
    public class AvatarTests
    {
        // The motorcycle's forks follow its wheels' suspension (front and rear layers of its animator); a puncture leaves
        // them playing, a suspension breakdown (its button) stops them and sinks the front absorber, and the repair gives
        // them back.
        [Fact]
        public void TheMotorcyclesForksFollowItsSuspensionUntilItBreaksDown()
        {
            using (var program = new RunningProgram(true))
            {
                try
                {
                    program.StartFreePractice(("VEHICLE_TYPE", "MOTORCYCLE"));
                    var user = (Component)program.Scene.Resolve<IVehicleService>().MainVehicle;
                    var wheels = ((Motorcycle)program.Scene.Resolve<IVehicleService>().MainVehicle.Dynamics).VehicleBase.wheelState;
                    var animator = user.GetComponent<Animator>();
                    var absorber = user.transform.Find("FrontAbsorber");

                    // Wheel 0 drives layer 1 (front) and wheel 1 drives layer 2 (rear). The
                    // layer's normalized time equals the compression exactly.
                    wheels[0].suspensionCompression = 0.3f;
                    wheels[1].suspensionCompression = 0.6f;
                    UnityHost.Run(2);
                    Assert.Equal(0.3f, animator.GetCurrentAnimatorStateInfo(1).normalizedTime);
                    Assert.Equal(0.6f, animator.GetCurrentAnimatorStateInfo(2).normalizedTime);

                    Device.Press(RewiredActions.Breakdown_Wheel_Puncture);
                    wheels[0].suspensionCompression = 0.4f;
                    UnityHost.Run(2);
                    Assert.Equal(0.4f, animator.GetCurrentAnimatorStateInfo(1).normalizedTime);

                    Device.Press(RewiredActions.Breakdown_Break_Suspension);
                    // During the breakdown this 0.9 does not reach the animator, which stays at
                    // 0.4.
                    wheels[0].suspensionCompression = 0.9f;
                    UnityHost.Run(2);
                    Assert.False(animator.enabled);
                    Assert.Equal(0.4f, animator.GetCurrentAnimatorStateInfo(1).normalizedTime);
                    Assert.Equal(-Host.TwoWheelers.SuspensionFailureOffset, absorber.localPosition);

                    Device.Press(RewiredActions.Breakdown_FixAll);
                    UnityHost.Run(2);
                    Assert.True(animator.enabled);
                    // After the repair, the animator takes up the 0.9 that was set during the
                    // breakdown.
                    Assert.Equal(0.9f, animator.GetCurrentAnimatorStateInfo(1).normalizedTime);
                }
                finally
                {
                    // This class is not IDisposable, so each test resets the input itself, even
                    // when it fails.
                    ReInput.Reset();
                }
            }
        }

        // The dynamics info button shows the truck's telemetry panel, then none (the vehicles of the chain in turn, then
        // none), then the truck's again.
        [Fact]
        public void TheTelemetryPanelsCycleOnTheDynamicsInfoButton()
        {
            using (var program = new RunningProgram(true))
            {
                try
                {
                    program.StartFreePractice();
                    var panel = ((Component)program.Scene.Resolve<IVehicleService>().MainVehicle).GetComponent<ExtendedTelemetryGUI>();
                    UnityHost.Run(2);
                    Assert.False(panel.showData);
                    // Select is lazy: the three presses happen only when Assert.Equal enumerates
                    // this once, each press followed by its two frames.
                    var shown = new[] { 1, 2, 3 }.Select(i =>
                    {
                        Device.Press(RewiredActions.Debug_ShowDynamicsInfo);
                        UnityHost.Run(2);
                        return panel.showData;
                    });
                    Assert.Equal(new[] { true, false, true }, shown);
                }
                finally
                {
                    ReInput.Reset();
                }
            }
        }
    }
}
