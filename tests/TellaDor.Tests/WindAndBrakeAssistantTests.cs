using System;
using System.Collections.Generic;
using Rewired;
using TellaDor.Services;
using UnityEngine;
using VehicleDynamics;
using VehiclePhysics;
using Xunit;
using Device = TellaDor.Tests.InputTests.Device;

namespace TellaDor.Tests
{
    // The wind and the brake assistant device on the truck of a free practice behind the checks. What the engine
    // computes (speed, engine working) is set on VPP's data bus, as it would report it.
    public class WindAndBrakeAssistantTests
    {
        // The physic environment hands its wind to the truck's drag force once the vehicles are ready, and the wind
        // writer puts its intensity on the data bus. The exercise's wind (HIGH, from the west's wind zone: against the
        // truck, which faces east) pushes the truck back at 50 m/s, in proportion to the area that faces it; the
        // instructor's LOW (strength 0.3) slows it, the north wind blows on the truck's right side, the left side wind on
        // its left; no wind drags nothing.
        [Fact]
        public void TheWindDragsTheTruckBackAndItsIntensityReachesTheDataBus()
        {
            using (var program = new RunningProgram(true))
            {
                program.StartFreePractice(("WIND_INTENSITY", "HIGH"), ("WIND_DIRECTION", "WEST"));
                var truck = (MotorVehicle)program.Scene.Resolve<IVehicleService>().MainVehicle.Dynamics;
                var drag = truck.GetInteriorComponent<IDragForce>();
                var dataBus = program.Scene.Resolve<IDataBusService>();
                Action<float, Vector3> blows = (speed, direction) =>
                {
                    Assert.True(drag.Area > 1f);
                    // Drag is half the air density (1.225 kg/m³) times speed squared times area.
                    // At 50 m/s that is 1531.25 N per m² facing the wind. The force is compared to
                    // whole newtons.
                    Assert.Equal(0.5f * 1.225f * speed * speed * drag.Area, drag.ForceMagnitude, 0);
                    // A dot product of 1 between unit vectors means the force points exactly along
                    // the expected direction.
                    Assert.Equal(1f, Vector3.Dot(drag.Force.normalized, direction), 3);
                    // The bus intensity is the force over 20000 N, clamped to 0..1. So 10000 N
                    // reads 0.5, and anything from 20000 N up reads 1.
                    Assert.Equal(Mathf.Clamp01(drag.ForceMagnitude / 20000f), dataBus.Read<float>(DataBusKey.WindIntensity), 3);
                };
                // Two frames let the wind reach the drag force after the vehicles are ready.
                UnityHost.Run(2);
                var forward = truck.VehicleBase.transform.forward;
                var right = truck.VehicleBase.transform.right;
                blows(Host.Vehicles.WindSpeed, -forward);
                var headArea = drag.Area;

                EnvironmentTests.Press(RewiredActions.Environment_SetLowIntensityWind);
                blows(0.3f * Host.Vehicles.WindSpeed, -forward);
                EnvironmentTests.Press(RewiredActions.Environment_SetNorthWind);
                blows(0.3f * Host.Vehicles.WindSpeed, -right);
                // The side facing the wind is more than twice the front, so the area must follow
                // the direction.
                Assert.True(drag.Area > 2f * headArea);
                EnvironmentTests.Press(RewiredActions.Vehicle_SetLeftSideWind);
                blows(0.3f * Host.Vehicles.WindSpeed, right);

                EnvironmentTests.Press(RewiredActions.Environment_SetNoneIntensityWind);
                Assert.Equal((0f, 0f), (drag.ForceMagnitude, dataBus.Read<float>(DataBusKey.WindIntensity)));
            }
        }

        // BRAKE_ASSISTANT switches the device on; above 5 km/h its radar's distances follow the speed: a parked vehicle
        // ahead turns it yellow, orange, then red, where it blocks the brakes and the throttle; its button switches it off.
        // Below 5 km/h it stays disabled. A vehicle that enters the radar's box far ahead is green from its first frame
        // (the consciousness updates its distance before the device reads it); one that enters near is red at once. The
        // telemetry reads the device's status and mode from the data bus.
        [Fact]
        public void TheBrakeAssistantWarnsOfAParkedVehicleAheadAndBlocksThePedalsWhenItIsNear()
        {
            using (var program = new RunningProgram(true))
            {
                try
                {
                    program.StartFreePractice(("BRAKE_ASSISTANT", "ACTIVATE"));
                    var truck = (MotorVehicle)program.Scene.Resolve<IVehicleService>().MainVehicle.Dynamics;
                    var assistant = truck.GetComponentInChildren<BrakeAssistantDevice>();
                    var bus = truck.VehicleBase.data;
                    var brakes = (VehicleBrakes)truck.GetInteriorComponent<IVehicleBrakes>();
                    Assert.True(assistant.IsBrakeAssistantDeviceEnabled);

                    // A parked vehicle enters the radar's box (as the engine reports it) while the truck goes at 1 km/h.
                    var parked = new GameObject("ParkedVehicle");
                    parked.layer = Host.ExerciseChecks.TrafficLayer;
                    parked.AddComponent<BoxCollider>().size = new Vector3(2f, 2f, 4f);
                    parked.AddComponent<MultiTag>().AddTag(Tags.ParkedVehicle);
                    var truckTransform = truck.VehicleBase.transform;
                    var radar = truck.GetComponentInChildren<global::Perception.Awareness.BoxColliderAwareness>().gameObject;
                    // Distances count from the truck's front, not its origin.
                    Action<float> place = distance => parked.transform.position = truckTransform.position + truckTransform.forward * (distance + assistant.OffsetVehicleToFront);
                    Action<float> enters = distance =>
                    {
                        place(distance);
                        // The trigger message is sent by hand, as the engine would report the
                        // vehicle entering the box.
                        radar.SendMessage("OnTriggerEnter", parked.GetComponent<Collider>());
                    };
                    bus.Set(Channel.Vehicle, VehicleData.EngineWorking, 1);
                    // Speeds on the bus are in thousandths of m/s: 300 is 0.3 m/s, about 1 km/h,
                    // below the 5 km/h threshold.
                    bus.Set(Channel.Vehicle, VehicleData.Speed, 300);
                    enters(40f);
                    UnityHost.Run(2);
                    Assert.Equal((BrakeAssistantDevice.Status.DISABLED, BrakeAssistantDevice.Mode.DEFAULT), (assistant.CurrentState, assistant.CurrentMode));

                    // 20 m/s (72 km/h): a braking distance of 28.8 m, warnings at a third and two thirds of it, ahead of
                    // the truck's front. The vehicle leaves the box and enters it again 70 m ahead.
                    bus.Set(Channel.Vehicle, VehicleData.Speed, 20000);
                    // The vehicle leaves the box first, so the device starts green with nothing
                    // ahead before the new entry.
                    radar.SendMessage("OnTriggerExit", parked.GetComponent<Collider>());
                    UnityHost.Run(2);
                    Assert.Equal((BrakeAssistantDevice.Status.ENABLED, BrakeAssistantDevice.Mode.GREEN), (assistant.CurrentState, assistant.CurrentMode));
                    var modes = new List<BrakeAssistantDevice.Mode>();
                    // Recording every mode change catches even a one-frame flash; an empty list
                    // means it stayed green from the first frame.
                    assistant.OnBrakeAssitantMode += modes.Add;
                    enters(70f);
                    UnityHost.Run(1);
                    Assert.Empty(modes);
                    Assert.False(brakes.IsBlocked);

                    // With a braking distance of 28.8 m, the bands are: red below 9.6 m, orange to
                    // 19.2 m, yellow to 28.8 m, green beyond.
                    foreach (var (distance, mode) in new[] { (40f, BrakeAssistantDevice.Mode.GREEN), (25f, BrakeAssistantDevice.Mode.YELLOW), (15f, BrakeAssistantDevice.Mode.ORANGE), (6f, BrakeAssistantDevice.Mode.RED) })
                    {
                        place(distance);
                        UnityHost.Run(2);
                        Assert.Equal((BrakeAssistantDevice.Status.ENABLED, mode), (assistant.CurrentState, assistant.CurrentMode));
                    }
                    Assert.Equal(28.8f, assistant.DFrenado, 2);
                    Assert.True(brakes.IsBlocked);
                    var telemetry = program.Scene.Resolve<TellaDor.Services.Telemetry.ITelemetryService>();
                    Assert.Equal(((float)BrakeAssistantDevice.Status.ENABLED, (float)BrakeAssistantDevice.Mode.RED),
                        (telemetry.GetValue(TellaDor.Services.Telemetry.TelemetryId.BrakeAssistantStatus), telemetry.GetValue(TellaDor.Services.Telemetry.TelemetryId.BrakeAssistantMode)));

                    // Switching off must also release the blocked pedals.
                    Device.Press(RewiredActions.Vehicle_BrakeAssistant);
                    Assert.False(assistant.IsBrakeAssistantDeviceEnabled);
                    Assert.Equal(BrakeAssistantDevice.Status.DISABLED, assistant.CurrentState);
                    Assert.False(brakes.IsBlocked);

                    // Switched on again, the vehicle leaves the box and enters it 6 m ahead: red on its first frame.
                    radar.SendMessage("OnTriggerExit", parked.GetComponent<Collider>());
                    Device.Press(RewiredActions.Vehicle_BrakeAssistant);
                    Assert.Equal((BrakeAssistantDevice.Status.ENABLED, BrakeAssistantDevice.Mode.GREEN), (assistant.CurrentState, assistant.CurrentMode));
                    enters(6f);
                    UnityHost.Run(1);
                    Assert.Equal(BrakeAssistantDevice.Mode.RED, assistant.CurrentMode);
                    Assert.True(brakes.IsBlocked);
                }
                finally
                {
                    // Resetting in the finally keeps pressed input from carrying into other tests,
                    // even when an assertion fails.
                    ReInput.Reset();
                }
            }
        }
    }
}
