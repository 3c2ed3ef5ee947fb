using System.Collections.Generic;
using System.Linq;
using Rewired;
using TellaDor.HUD;
using UnityEngine;
using VehicleDynamics;
using VehicleDynamics.Breakdown;
using VehiclePhysics;
using Xunit;
using Device = TellaDor.Tests.InputTests.Device;

namespace TellaDor.Tests
{
    // The vehicles' and machines' joins that the first passes left: the pickup's broken transmission.
    public class VehicleMendsTests
    {
        // The pickup's transmission breakdown (its breakdown button) lights the differential's warning on its 4x4
        // indicators when the engine starts (after the indicators' 2 s check), beside the differential lock's; repaired,
        // the warning goes at the next start and lights again only with the lock.
        [Fact]
        public void ThePickupsBrokenTransmissionLightsItsDifferentialWarning()
        {
            using (var program = new RunningProgram(true))
            {
                try
                {
                    program.StartFreePractice(("VEHICLE_TYPE", Host.Vehicles.Pickup));
                    var userVehicle = program.Scene.Resolve<IVehicleService>().MainVehicle;
                    var bus = ((MotorVehicle)userVehicle.Dynamics).VehicleBase.data;
                    var told = new List<string>();
                    userVehicle.BreakdownController.OnBrokendown += b => told.Add("broken " + b.Id);
                    userVehicle.BreakdownController.OnRepaired += b => told.Add("repaired " + b.Id);
                    UnityHost.Run(2);
                    var indicators = Object.FindObjectOfType<HDES_PP_Indicators>();

                    Device.Press(RewiredActions.Breakdown_Break_Transmission);
                    Device.Press(RewiredActions.Breakdown_Break_Left_Mirror);
                    Assert.True(userVehicle.GetComponentInVehicle<UserVehiclePickup>().IsTransmissionBroken);
                    StartEngine(bus);
                    Assert.Equal((1f, 0f), (indicators.Differential.color.a, indicators.Block1.color.a));

                    Device.Press(RewiredActions.Breakdown_FixAll);
                    Engine(bus, 0f);
                    UnityHost.Run(2);
                    Engine(bus, 800f);
                    UnityHost.Run(2);
                    Assert.Equal(0f, indicators.Differential.color.a);
                    Device.SetButton(RewiredActions.Special_Systems_DifferentialLock, true);
                    UnityHost.Run(2);
                    Assert.Equal((1f, 1f), (indicators.Differential.color.a, indicators.Block1.color.a));
                    Assert.Equal(new[] { "broken TransmissionBroken", "broken LeftMirrorBroken", "repaired LeftMirrorBroken", "repaired TransmissionBroken" }, told);
                }
                finally
                {
                    ReInput.Reset();
                }
            }
        }

        private static void StartEngine(DataBus bus)
        {
            Device.SetButton(RewiredActions.Vehicle_Key, true);
            UnityHost.Run(3);
            Device.SetButton(RewiredActions.Vehicle_Key, false);
            Engine(bus, 800f);
            UnityHost.Run(130);
        }

        private static void Engine(DataBus bus, float rpm)
        {
            bus.Set(Channel.Vehicle, VehicleData.EngineRpm, (int)(rpm * 1000f));
            bus.Set(Channel.Vehicle, VehicleData.EngineWorking, rpm > 0f ? 1 : 0);
        }
    }
}
