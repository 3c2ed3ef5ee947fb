using System;
using Rewired;
using TellaDor.Services;
using TellaDor.Services.Telemetry;
using UnityEngine;
using VehicleDynamics;
using VehiclePhysics;
using Xunit;
using Device = TellaDor.Tests.InputTests.Device;

namespace TellaDor.Tests
{
    // The data bus of the simulation scene behind the checks: once the truck is ready, the bus writers of its components
    // (LiveDataBusService) copy their state into the bus every frame, where the HUD, the audio managers and the FSM
    // actions read it. What the engine computes (rpm, speed, gear) is set on VPP's data bus, as it would report it.
    public class DataBusWritersTests : IDisposable
    {
        /// <summary>
        /// xUnit disposes each test's instance after it runs. Resetting Rewired's input then keeps
        /// the axes and buttons held down here out of the next test.
        /// </summary>
        public void Dispose()
        {
            ReInput.Reset();
        }

        // The controls (pedals, wheel, horn, retarder lever, speed-control lever), the engine's sensors and the speed
        // devices reach the data bus; a change of the retarder lever's level is told to its subscribers, a new one hearing
        // the level first (the truck's audio manager sets the retarder's sound); the truck has no snowplow, transfer box,
        // stabilizers or wheel loader, so their keys stay empty; at the end of the exercise the bus is cleared.
        [Fact]
        public void TheWritersCopyTheTrucksComponentsIntoTheDataBus()
        {
            using (var program = new RunningProgram(true))
            {
                program.StartFreePractice();
                var dataBus = program.Scene.Resolve<IDataBusService>();
                var truck = (MotorVehicle)program.Scene.Resolve<IVehicleService>().MainVehicle.Dynamics;
                var vpp = truck.VehicleBase.data;
                // Records every value the retarder's subscribers hear, in order.
                var retarder = new System.Collections.Generic.List<int>();
                dataBus.SubscribeOnChangeValue(DataBusKey.Retarder, value => retarder.Add((int)value.Value));

                Device.SetAxis(RewiredActions.Vehicle_Brake, 0.25f);
                Device.SetAxis(RewiredActions.Vehicle_Clutch, 0.75f);
                Device.SetAxis(RewiredActions.Vehicle_Wheel, -0.5f);
                Device.SetButton(RewiredActions.Vehicle_Horn, true);
                // VPP's channels hold integers, with the rpm in thousandths, so 1150 * 1000 is
                // 1150 rpm.
                vpp.Set(Channel.Vehicle, VehicleData.EngineRpm, 1150 * 1000);
                vpp.Set(Channel.Vehicle, VehicleData.EngineWorking, 1);
                vpp.Set(Channel.Vehicle, VehicleData.GearboxGear, 4);
                Device.SetButton(RewiredActions.Vehicle_Retarder3, true);
                Device.Press(RewiredActions.Multifunction_Lever_Lever_Button);
                // Two frames let the inputs reach the truck before the bus is read.
                UnityHost.Run(2);

                Assert.Equal((0.25f, 0.75f, -0.5f, 1f), (dataBus.Read<float>(DataBusKey.BrakePedal), dataBus.Read<float>(DataBusKey.ClutchPedal),
                    dataBus.Read<float>(DataBusKey.SteerPosition), dataBus.Read<float>(DataBusKey.Horn)));
                // The throttle is not touched until further down, so the gas pedal reads 0.
                Assert.Equal(0f, dataBus.Read<float>(DataBusKey.GasPedal));
                Assert.Equal(3, dataBus.Read<int>(DataBusKey.Retarder));
                // The 0 is what a new subscriber hears first. The 3 comes from the lever, and only
                // one value is heard per change.
                Assert.Equal(new[] { 0, 3 }, retarder);
                Assert.Contains("Wwise: SetState Retarder = Position3", program.Log);
                Assert.False(dataBus.Read<bool>(DataBusKey.IsTrailerBrake));
                Assert.Equal((int)SpeedControlDevice.Mode.SpeedLimiter, dataBus.Read<int>(DataBusKey.SpeedControlDeviceMode));
                // Compared to 2 decimal places.
                Assert.Equal(truck.GetInteriorComponent<VehicleDynamics.Sensor.ISensorController>().RpmNormalized, dataBus.Read<float>(DataBusKey.RpmNormalized), 2);
                // Non-zero because the engine is set working at 1150 rpm.
                Assert.True(dataBus.Read<float>(DataBusKey.RpmNormalized) > 0f);

                // The bus holds the lever's level (the throttle, which takes the retarder off, does not change it).
                Device.SetAxis(RewiredActions.Vehicle_Throttle, 0.5f);
                UnityHost.Run(2);
                Assert.Equal((0.5f, 3), (dataBus.Read<float>(DataBusKey.GasPedal), dataBus.Read<int>(DataBusKey.Retarder)));
                // The Retarder3 button is released first, so Retarder0 is the only level held.
                Device.SetButton(RewiredActions.Vehicle_Retarder3, false);
                Device.SetButton(RewiredActions.Vehicle_Retarder0, true);
                UnityHost.Run(2);
                Assert.Equal(0, dataBus.Read<int>(DataBusKey.Retarder));
                // The throttle between the changes added no value, so the subscriber has heard
                // exactly one value per level change.
                Assert.Equal(new[] { 0, 3, 0 }, retarder);

                // The turtle switch (with the engine running), then the no-fuel breakdown and a puncture, then their
                // repair: the telemetry reads the speed mode, whether the truck is broken down, the last breakdown that
                // still is and the fuel's failure.
                var telemetry = program.Scene.Resolve<ITelemetryService>();
                Func<TelemetryId[], float[]> read = ids => Array.ConvertAll(ids, telemetry.GetValue);
                var speedMode = new[] { TelemetryId.TurtleMode, TelemetryId.RabbitTurtle };
                var breakdown = new[] { TelemetryId.IsBrokenDown, TelemetryId.BreakdownId, TelemetryId.FuelFailure };
                Assert.Equal(new[] { 0f, 1f }, read(speedMode));
                // A BreakdownId of -1 means no breakdown still holds.
                Assert.Equal(new[] { 0f, -1f, 0f }, read(breakdown));
                Device.SetButton(RewiredActions.Machinery_TurtleMode, true);
                UnityHost.Run(2);
                Assert.Equal((true, false), (dataBus.Read<bool>(DataBusKey.TurtleMode), dataBus.Read<bool>(DataBusKey.RabbitMode)));
                Assert.Equal(new[] { 1f, 0f }, read(speedMode));
                Device.Press(RewiredActions.Breakdown_No_Fuel);
                Assert.Equal(new[] { 1f, (float)VehicleDynamics.Breakdown.Id.NoFuel, 1f }, read(breakdown));
                Device.Press(RewiredActions.Breakdown_Wheel_Puncture);
                Assert.Equal(new[] { 1f, (float)VehicleDynamics.Breakdown.Id.Puncture, 1f }, read(breakdown));
                // A second no-fuel press repairs that breakdown. The truck stays broken down,
                // BreakdownId falls back to the puncture that still holds, and the fuel failure
                // clears.
                Device.Press(RewiredActions.Breakdown_No_Fuel);
                Assert.Equal(new[] { 1f, (float)VehicleDynamics.Breakdown.Id.Puncture, 0f }, read(breakdown));
                // FixAll repairs everything, so the values return to their start: 0, -1, 0.
                Device.Press(RewiredActions.Breakdown_FixAll);
                Assert.Equal(new[] { 0f, -1f, 0f }, read(breakdown));

                // These keys are never written for this truck, so TryRead finds nothing.
                DataBusObject none;
                Assert.False(dataBus.TryRead(DataBusKey.SnowVolume, out none));
                Assert.False(dataBus.TryRead(DataBusKey.Transfer, out none));
                Assert.False(dataBus.TryRead(DataBusKey.RightStabilizerRatio, out none));
                Assert.False(dataBus.TryRead(DataBusKey.WheelLoaderBoom, out none));

                program.EndExercise();
                // Ending the exercise clears every key, including ones that were written.
                Assert.False(dataBus.TryRead(DataBusKey.BrakePedal, out none));
            }
        }
    }
}
