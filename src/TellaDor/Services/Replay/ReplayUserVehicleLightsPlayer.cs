/*
 * Plays back recorded vehicle light flags onto a replay vehicle. LoadData reads a header of
 * vehicle id and flag count, then time-slot entries ended by -1. It also attaches this object to
 * the matching graphic vehicle, or waits for the replay service's event if those vehicles do not
 * exist yet. Play looks up the flags for an index, raises at most one lighting event, toggles each
 * Light group and writes matching 0/1 floats into the vehicle mesh's property block. Flag indices
 * follow the list order built by ReplayUserVehicleLightsRecorder.
 */
using TellaDor.Services.Registry;
using TellaDor.Services.Replay.DataTypes;
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Zenject;

namespace TellaDor.Services.Replay
{
    public class ReplayUserVehicleLightsPlayer : ReplayBasePlayer<ReplayMultipleBoolData>
    {
        [Inject]
        private ISceneReplayService replayService;

        private VehicleLightsDescriptor descriptor;

        /// <summary>
        /// Flags per entry, read from the header. Every entry in this timeline is read with this
        /// length.
        /// </summary>
        private int length;

        private MaterialPropertyBlock _block;
        private SkinnedMeshRenderer _meshRenderer;

        public event Action<DataBusObject> OnDipLights;
        public event Action<DataBusObject> OnBeamLights;
        public event Action<DataBusObject> OnFrontFogLights;

        /// <summary>
        /// InstanceID of the recorded vehicle, used to pick the matching graphic vehicle through
        /// RegistrableIdentity.
        /// </summary>
        private int vehicleId;

        public override void InitPlayer()
        {
            descriptor = GetComponent<VehicleLightsDescriptor>();
            _block = new MaterialPropertyBlock();
        }

        public override void LoadDefaultData(BinaryReader reader)
        {
            // Header order matches what the lights recorder writes: an Int32 id, then an Int16
            // count.
            vehicleId = reader.ReadInt32();
            length = reader.ReadInt16();
        }

        public override void LoadData(BinaryReader reader, int lastIndex)
        {
            LoadDefaultData(reader);
            // Attachment is requested before the timeline is read. It happens either now or later,
            // when the graphic vehicles become available.
            GraphicVehicleReady();

            // Each entry is an Int32 time slot followed by its flags, and a slot of -1 ends the
            // list. Example: 0, flags, 8, flags, -1 adds two entries, at slots 0 and 8.
            for (int timeSlot = reader.ReadInt32(); timeSlot != -1; timeSlot = reader.ReadInt32())
            {
                ReplayMultipleBoolData data = new ReplayMultipleBoolData(length);
                data.Read(reader);
                RecordData.Add(timeSlot, data);
            }

            RecordData.FinishTimeline(lastIndex);
        }

        private void GraphicVehicleReady()
        {
            if (ObjectUtil.IsNull(replayService.GraphicVehicles))
            {
                // The handler unsubscribes itself before attaching, so a later raise of the event
                // does not attach again.
                replayService.OnGraphicVehicleReplay += OnGraphicVehicleReplay;
            }
            else
            {
                AttachToGraphicVehicle();
            }
        }

        private void OnGraphicVehicleReplay()
        {
            replayService.OnGraphicVehicleReplay -= OnGraphicVehicleReplay;
            AttachToGraphicVehicle();
        }

        private void AttachToGraphicVehicle()
        {
            // Matches by InstanceID. Each graphic vehicle is expected to carry a
            // RegistrableIdentity, because the GetComponent result is used directly.
            GameObject vehicle = replayService.GraphicVehicles.Find(s => s.GetComponent<RegistrableIdentity>().InstanceID.Equals(vehicleId));

            if (ObjectUtil.IsNull(vehicle))
            {
                // When no id matches, falls back to the first PIDescriptor object found in the
                // scene.
                vehicle = FindObjectOfType<PIDescriptor>().gameObject;
            }

            // _meshRenderer stays null until attachment, and ApplyLight skips shader updates while
            // it is null.
            _meshRenderer = vehicle.GetComponent<VehicleMeshDescriptor>().mainSkinnedMesh;
            // Parents this object under the vehicle with zero local offset and identity rotation,
            // so the lights follow the vehicle.
            transform.parent = vehicle.transform;
            transform.localPosition = Vector3.zero;
            transform.localRotation = Quaternion.identity;

            PositionHandlebarLights(vehicle);
        }

        private void PositionHandlebarLights(GameObject vehicle)
        {
            // Both descriptors are passed as delegates, so they are fetched only when the utility
            // invokes them.
            VehicleLightsUtils.PositionHandlebarLights(
                () => vehicle.GetComponent<HandlebarDescriptor>(),
                () => descriptor.GetComponent<HandlebarElementsDescriptor>()
            );
        }

        protected override void DoDestroy()
        {
            // Clearing the events drops all subscribers when this player is destroyed.
            OnFrontFogLights = null;
            OnBeamLights = null;
            OnDipLights = null;
        }

        public override void Play(int index)
        {
            ReplayMultipleBoolData result = RecordData.Get(index);
            // Events are raised before the lights themselves are applied for this index.
            CheckLights(result.Status);

            // Each index and shader key matches the recorder's CurrentStatus list position for
            // position. Changing one side alone shifts every later light.
            ApplyLight(descriptor.PositionLights, result, 0, "_Position");
            ApplyLight(descriptor.BeamLights, result, 1, "_Dips");
            ApplyLight(descriptor.FullBeamLights, result, 2, "_Beams");
            ApplyLight(descriptor.RearFogLights, result, 3, "_BFog");
            ApplyLight(descriptor.FrontFogLights, result, 4, "_FFog");
            ApplyLight(descriptor.LeftBlinkerLights, result, 5, "_LBlinker");
            ApplyLight(descriptor.RightBlinkerLights, result, 6, "_RBlinker");
            ApplyLight(descriptor.RearGearLights, result, 7, "_BackGear");
            ApplyLight(descriptor.BrakeLights, result, 8, "_Brakes");
            ApplyLight(descriptor.RearEmergencyLights, result, 9, "_Emergency");
            ApplyLight(descriptor.RotatingLights, result, 10, "_R");
            ApplyLight(descriptor.FrontWorkLights, result, 11, "_B");
            ApplyLight(descriptor.BackWorkLights, result, 12, "_G");
        }

        private void CheckLights(System.Collections.Generic.List<bool> status)
        {
            // Priority order is front fog (flag 4), then full beam (flag 2), then dips (flag 1).
            // Only the first set flag that has a subscriber raises its event. Example: flags 2 and
            // 4 both true raise only the front fog event. If no branch matches, front fog is
            // raised with false when it has a subscriber. Indexing flag 4 directly requires at
            // least five flags.
            if (status[4].Equals(true) && ObjectUtil.IsNotNull(OnFrontFogLights))
            {
                OnFrontFogLights(new DataBusObject(DataBusKey.FrontFogLights, true));
            }
            else if (status[2].Equals(true) && ObjectUtil.IsNotNull(OnBeamLights))
            {
                OnBeamLights(new DataBusObject(DataBusKey.FullBeamLights, true));
            }
            else if (status[1].Equals(true) && ObjectUtil.IsNotNull(OnDipLights))
            {
                // The dips event carries DataBusKey.BeamLights as its key.
                OnDipLights(new DataBusObject(DataBusKey.BeamLights, true));
            }
            else if (ObjectUtil.IsNotNull(OnFrontFogLights))
            {
                OnFrontFogLights(new DataBusObject(DataBusKey.FrontFogLights, false));
            }
        }

        private void ApplyLight(Light[] lights, ReplayMultipleBoolData data, int index, string keyForShader)
        {
            // An entry with fewer flags than this index leaves both the lights and the shader
            // untouched.
            if (data.Status.Count <= index)
            {
                return;
            }

            bool currentStatus = data.Status[index];

            if (lights.Any())
            {
                foreach (Light light in lights)
                {
                    light.enabled = currentStatus;
                }
            }

            // Until the player is attached to a graphic vehicle, only the Light components change.
            if (_meshRenderer == null || _block == null)
            {
                return;
            }

            // Read-modify-write keeps the other properties already in the block. Each call changes
            // one key only.
            _meshRenderer.GetPropertyBlock(_block);
            _block.SetFloat(keyForShader, currentStatus ? 1f : 0f);
            _meshRenderer.SetPropertyBlock(_block);
        }
    }
}
