using System.Linq;
using TellaDor.Services;
using UnityEngine;
using VehicleDynamics;
using Xunit;

namespace TellaDor.Tests
{
    // The stability of the trailer behind the checks.
    public class TrailerStabilityTests
    {
        // In a free practice of the tractor with its semi-trailer, the trailer's rollover generator rolls the trailer
        // on over (a relative torque about its length, an acceleration on the side of its roll) while it rolls beyond
        // 10°, to either side; within 10° it adds none.
        [Fact]
        public void TheTrailerRolledBeyondItsLimitRollsOver()
        {
            using (var program = new RunningProgram(true))
            {
                program.StartFreePractice(("VEHICLE_TYPE", Host.Vehicles.TractorTrailer));
                var trailer = (MonoBehaviour)program.Scene.Resolve<IVehicleService>().Trailers.Single();
                var body = trailer.GetComponent<Rigidbody>();
                UnityHost.Run(5);
                // Upright, no torque is added.
                Assert.Empty(body.relativeTorques);

                // 5° is within the 10° limit.
                trailer.transform.localRotation = Quaternion.Euler(0f, 0f, 5f);
                UnityHost.Run(5);
                Assert.Empty(body.relativeTorques);

                // 15° is beyond the limit. Each step adds 3 about z as an acceleration, with the
                // sign of the roll.
                trailer.transform.localRotation = Quaternion.Euler(0f, 0f, 15f);
                UnityHost.Run(5);
                Assert.NotEmpty(body.relativeTorques);
                Assert.All(body.relativeTorques, t => Assert.Equal((new Vector3(0f, 0f, 3f), ForceMode.Acceleration), t));

                // Cleared, so the next check sees only the torques added after it.
                body.relativeTorques.Clear();
                trailer.transform.localRotation = Quaternion.Euler(0f, 0f, -15f);
                UnityHost.Run(5);
                Assert.NotEmpty(body.relativeTorques);
                Assert.All(body.relativeTorques, t => Assert.Equal((new Vector3(0f, 0f, -3f), ForceMode.Acceleration), t));

                body.relativeTorques.Clear();
                trailer.transform.localRotation = Quaternion.identity;
                UnityHost.Run(5);
                Assert.Empty(body.relativeTorques);
            }
        }
    }
}
