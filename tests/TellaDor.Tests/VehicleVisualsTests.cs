using System.Linq;
using Rewired;
using TellaDor.Host;
using TellaDor.Services;
using UnityEngine;
using VehicleDynamics;
using Xunit;
using Device = TellaDor.Tests.InputTests.Device;

namespace TellaDor.Tests
{
    // The visuals of the user vehicle behind the checks: its lights, its descriptors' validation and what the instructor
    // post sees of it.
    public class VehicleVisualsTests
    {
        // In a free practice the truck's lights follow its switches while they are on (the dipped beams, the side
        // lights), the brake pedal lights the brake lights, and the hazard lights blink. A lights breakdown (its button)
        // keeps the headlights off while their switch is on, the side lights still work; the repair gives them back.
        [Fact]
        public void TheTrucksLightsFollowItsSwitchesBrakeAndBreakdown()
        {
            using (var program = new RunningProgram(true))
            {
                try
                {
                    program.StartFreePractice();
                    var truck = program.Scene.Resolve<IVehicleService>().MainVehicle;
                    var lights = truck.Model3D.GetComponentInChildren<VehicleLightsDescriptor>();
                    UnityHost.Run(5);
                    Assert.All(lights.BeamLights.Concat(lights.PositionLights).Concat(lights.BrakeLights), l => Assert.False(l.enabled));

                    Device.SetButton(RewiredActions.Lights_Dipped_Beam_Headlights, true);
                    Device.SetButton(RewiredActions.Lights_Sidelight, true);
                    UnityHost.Run(2);
                    Assert.All(lights.BeamLights.Concat(lights.PositionLights), l => Assert.True(l.enabled));
                    Assert.All(lights.FullBeamLights, l => Assert.False(l.enabled));

                    Device.SetAxis(RewiredActions.Vehicle_Brake, 0.8f);
                    UnityHost.Run(2);
                    Assert.All(lights.BrakeLights, l => Assert.True(l.enabled));

                    Device.SetButton(RewiredActions.Lights_Emergency_Lights, true);
                    var hazard = Enumerable.Range(0, 90).Select(i => { UnityHost.Frame(); return lights.RearEmergencyLights[0].enabled; }).ToList();
                    Assert.Contains(true, hazard);
                    Assert.Contains(false, hazard);

                    Device.Press(RewiredActions.Breakdown_Break_Lights);
                    UnityHost.Run(2);
                    Assert.All(lights.BeamLights, l => Assert.False(l.enabled));
                    Assert.All(lights.PositionLights, l => Assert.True(l.enabled));
                    Device.Press(RewiredActions.Breakdown_FixAll);
                    UnityHost.Run(2);
                    Assert.All(lights.BeamLights, l => Assert.True(l.enabled));

                    Device.SetButton(RewiredActions.Lights_Dipped_Beam_Headlights, false);
                    UnityHost.Run(2);
                    Assert.All(lights.BeamLights, l => Assert.False(l.enabled));
                }
                finally
                {
                    ReInput.Reset();
                }
            }
        }

        // The host validates the descriptors of the vehicle database's prefabs as the editor does when it loads them:
        // all of them pass. A descriptor with a part left empty (the dumper's dump axis) and a motor vehicle root that
        // lacks its sensors each report what is missing.
        [Fact]
        public void TheVehiclesDescriptorsReportThePartsLeftEmpty()
        {
            using (var program = new RunningProgram(true))
            {
                Assert.Contains(program.Log, l => l.StartsWith("VehicleDescriptors ") && l.EndsWith(" descriptors validated, 0 failed"));

                var database = ((Component)program.Resolve<IVehicleDatabaseService>()).gameObject;
                var pieces = program.Resolve<IVehicleDatabaseService>().PiecesCollection;
                var dumper = pieces.MotorVehicles.Select(m => m.rootPrefab.GetComponentInChildren<DumperDescriptor>(true)).Single(d => d != null);
                var axis = dumper.dumpAxis;
                var sensors = pieces.MotorVehicles[0].rootPrefab.GetComponent<VehicleDynamics.Sensor.SensorController>();
                dumper.dumpAxis = null;
                Object.DestroyImmediate(sensors, true);

                Assert.Equal(2, VehicleVisuals.ValidateDescriptors(database));
                Assert.Contains("VehicleDescriptors DumperParts (DumperDescriptor): GameObject: DumperParts Component: DumperDescriptor\nField dumpAxis (Transform) is null", program.Log);
                Assert.Contains("VehicleDescriptors RigidTruck (MotorVehicleRootValidator): SensorController not found", program.Log);
                dumper.dumpAxis = axis;
            }
        }
    }
}
