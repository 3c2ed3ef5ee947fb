using Rewired;
using TellaDor.Services;
using UnityEngine;
using TellaDor.Services.Infraction;
using VehicleDynamics;
using Xunit;
using Device = TellaDor.Tests.InputTests.Device;

namespace TellaDor.Tests
{
    // The detector of the Infractions prefab that the truck's tests (InfractionTests) can't run: the kickstand's, which
    // a truck switches off, judged on the motorcycle.
    public class InfractionDetectorsTests
    {
        // Behind the checks, on the motorcycle (VEHICLE_TYPE MOTORCYCLE): turning the key to start with the kickstand
        // down is an infraction, once however long the key is held; with the kickstand up it is none.
        [Fact]
        public void StartingTheMotorcycleWithTheKickstandDownIsAnInfraction()
        {
            using (var program = new RunningProgram(true))
            {
                try
                {
                    program.StartFreePractice(("VEHICLE_TYPE", "MOTORCYCLE"));
                    var infractions = program.Scene.Resolve<IInfractionService>();
                    var ignition = program.Scene.Resolve<IVehicleService>().MainVehicle.Dynamics.GetInteriorComponent<IIgnitionController>();
                    // On the motorcycle the kickstand detector stays enabled, while on the truck
                    // it is switched off (InfractionTests).
                    Assert.True(Object.FindObjectOfType<KickstandInfracction>().enabled);

                    // The kickstand goes down before the key turns, so it is already down when the
                    // engine starts.
                    Device.SetButton(RewiredActions.Motorcycle_KickStand, true);
                    Device.SetButton(RewiredActions.Vehicle_Key, true);
                    UnityHost.Run(60);
                    // Sixty frames with the key held reach Ignite. The count after release shows
                    // one infraction for the whole hold.
                    Assert.Equal(IgnitionState.Ignite, ignition.KeyStatus);
                    Device.SetButton(RewiredActions.Vehicle_Key, false);
                    UnityHost.Run(30);
                    Assert.Equal(1, infractions.Count(InfractionId.IgnitionWithKickstand));

                    // With the kickstand up a few frames before the key turns, the same start adds
                    // nothing and the count stays at one.
                    Device.SetButton(RewiredActions.Motorcycle_KickStand, false);
                    UnityHost.Run(5);
                    Device.SetButton(RewiredActions.Vehicle_Key, true);
                    UnityHost.Run(60);
                    Device.SetButton(RewiredActions.Vehicle_Key, false);
                    UnityHost.Run(30);
                    Assert.Equal(1, infractions.Count(InfractionId.IgnitionWithKickstand));
                }
                finally
                {
                    ReInput.Reset();
                }
            }
        }
    }
}
