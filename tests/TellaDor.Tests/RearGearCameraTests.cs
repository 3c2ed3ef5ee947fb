using System;
using System.Linq;
using Rewired;
using TellaDor.Host;
using TellaDor.Services;
using Xunit;
using Device = TellaDor.Tests.InputTests.Device;

namespace TellaDor.Tests
{
    // The rear-gear camera behind the checks (host/RearGearCamera.cs): the forklift's RearGearCameraController shows the
    // main logic camera's second environment camera while reverse is selected.
    public class RearGearCameraTests : IDisposable
    {
        public void Dispose()
        {
            // Runs after every test, so one test's gear presses never reach the next.
            ReInput.Reset();
        }

        // LOGSIM's free practice: the rear camera is hidden once the cameras are ready; the selector's reverse shows it
        // (the driver's camera stays), neutral and drive hide it.
        [Fact]
        public void TheForkliftsRearCameraShowsInReverse()
        {
            using (var program = new RunningProgram(true, MachineryTests.ProductData(LogSim.Product)))
            {
                program.StartFreePractice();
                var cameras = program.Scene.Resolve<IAWSCameraService>().MainLogicCamera.EnvironmentCameras;
                Func<bool[]> shown = () => cameras.Select(c => c.gameObject.activeSelf).ToArray();
                // Index 0 is the driver's camera and index 1 the rear one. activeSelf is read, so
                // only each camera's own flag counts, not its parents'.
                Assert.Equal(new[] { true, false }, shown());
                Device.Press(RewiredActions.Gearbox_Reverse);
                Assert.Equal(new[] { true, true }, shown());
                Device.Press(RewiredActions.Gearbox_Neutral);
                Assert.Equal(new[] { true, false }, shown());
                // Reverse then drive checks that drive hides the camera as well as neutral does.
                Device.Press(RewiredActions.Gearbox_Reverse);
                Device.Press(RewiredActions.Gearbox_Drive);
                Assert.Equal(new[] { true, false }, shown());
            }
        }
    }
}
