/*
 * Records the user vehicle's thirteen light flags. A flag is true when any Light in its group is
 * enabled, or otherwise when the mesh's shader float for that group exceeds 0.9. The recorder
 * starts NotReady and writes its header, vehicle InstanceID then flag count, only once the lights
 * controller is ready, then switches to Ready. After that, HasToRecord builds a fresh snapshot and
 * DoRecord writes it whenever it differs from the last one written.
 */
using TellaDor.Services.Registry;
using TellaDor.Services.Replay.DataTypes;
using System.Collections.Generic;
using UnityEngine;
using Zenject;

namespace TellaDor.Services.Replay
{
    public class ReplayUserVehicleLightsRecorder : ReplayBaseRecorder
    {
        [Inject]
        private IVehicleLightsController vehicleLights;

        private VehicleLightsDescriptor descriptor;
        private ReplayMultipleBoolData data;
        private ReplayMultipleBoolData currentData;
        private MaterialPropertyBlock _block;
        private SkinnedMeshRenderer _meshRenderer;

        public override RecorderID ID => RecorderID.USERVEHICLE_LIGHTS;

        protected override void Init()
        {
            // Stays NotReady until DefaultData has written the header.
            Status = RecordStatus.NotReady;
            descriptor = GetComponent<VehicleLightsDescriptor>();
            _block = new MaterialPropertyBlock();

            // Both initial snapshots are taken before _meshRenderer is set, so they reflect only
            // the Light components.
            data = CurrentStatus();
            currentData = CurrentStatus();

            if (vehicleLights.IsReady)
            {
                _meshRenderer = descriptor.Vehicle.mainSkinnedMesh;
                DefaultData();
            }
            else
            {
                vehicleLights.OnReady += OnVehicleLightsReady;
            }
        }

        private void OnVehicleLightsReady()
        {
            // Unsubscribes first, so the header is written only once.
            vehicleLights.OnReady -= OnVehicleLightsReady;
            _meshRenderer = descriptor.Vehicle.mainSkinnedMesh;

            DefaultData();
        }

        private void DefaultData()
        {
            // Header layout matches ReplayUserVehicleLightsPlayer.LoadDefaultData: an Int32 id,
            // then an Int16 flag count, which is 13 here.
            int id = descriptor.Vehicle.GetComponent<RegistrableIdentity>().InstanceID;
            Writer.Write(id);
            Writer.Write((short)CurrentStatus().Status.Count);

            Status = RecordStatus.Ready;
        }

        protected override void WriteDefaultData()
        {
        }

        protected override void DoRecord()
        {
            // Shares the reference with currentData. This works because HasToRecord builds a new
            // instance on every call.
            data = currentData;
            data.Write(Writer);
        }

        protected override bool HasToRecord()
        {
            currentData = CurrentStatus();
            // Writes only when the new flag list differs from the last written one by
            // ReplayMultipleBoolData.Equals.
            return !data.Equals(currentData);
        }

        public override bool ShouldAddRecorder()
        {
            return ObjectUtil.IsNotNull(GetComponent<VehicleLightsDescriptor>());
        }

        public override void DefaultConfiguration()
        {
            base.DefaultConfiguration();
            Rate = 8;
        }

        private ReplayMultipleBoolData CurrentStatus()
        {
            return new ReplayMultipleBoolData
            (
                new List<bool>()
                {
                    CurrentLightStatus(descriptor.PositionLights, "_Position"),
                    CurrentLightStatus(descriptor.BeamLights, "_Dips"),
                    CurrentLightStatus(descriptor.FullBeamLights, "_Beams"),
                    CurrentLightStatus(descriptor.RearFogLights, "_BFog"),
                    CurrentLightStatus(descriptor.FrontFogLights, "_FFog"),
                    CurrentLightStatus(descriptor.LeftBlinkerLights, "_LBlinker"),
                    CurrentLightStatus(descriptor.RightBlinkerLights, "_RBlinker"),
                    CurrentLightStatus(descriptor.RearGearLights, "_BackGear"),
                    CurrentLightStatus(descriptor.BrakeLights, "_Brakes"),
                    CurrentLightStatus(descriptor.RearEmergencyLights, "_Emergency"),
                    CurrentLightStatus(descriptor.RotatingLights, "_R"),
                    CurrentLightStatus(descriptor.FrontWorkLights, "_B"),
                    CurrentLightStatus(descriptor.BackWorkLights, "_G")
                }
            );
        }

        private bool CurrentLightStatus(Light[] lights, string keyForShader)
        {
            // The first enabled Light returns true immediately. An empty array goes straight to
            // the shader check.
            for (int i = 0; i < lights.Length; i++)
            {
                if (lights[i].enabled)
                {
                    return true;
                }
            }

            if (_meshRenderer != null)
            {
                _meshRenderer.GetPropertyBlock(_block);
                // Threshold example: a value of 1, as the player writes, counts as on; 0.5 does
                // not.
                return _block.GetFloat(keyForShader) > 0.9f;
            }

            return false;
        }
    }
}
