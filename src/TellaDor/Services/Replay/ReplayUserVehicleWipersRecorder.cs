/*
 * Records the wiper Animator's speed, and whether its "Wipers" layer is currently in the "Wipers"
 * state. It stays NotReady until the lights controller is ready, then writes this object's
 * InstanceID as its header and switches to Ready. HasToRecord writes an entry when the playing
 * flag changes or, with the same flag, when the speed differs.
 */
using TellaDor.Services.Registry;
using TellaDor.Services.Replay.DataTypes;
using UnityEngine;
using Zenject;

namespace TellaDor.Services.Replay
{
    public class ReplayUserVehicleWipersRecorder : ReplayBaseRecorder
    {
        [Inject]
        private IVehicleLightsController _vehicleLights;

        private Animator _animator;
        private ReplayAnimatorData data;
        private ReplayAnimatorData currentData;

        public override RecorderID ID => RecorderID.USERVEHICLE_WIPERS;

        protected override void Init()
        {
            // NotReady until DefaultData has written the id header.
            Status = RecordStatus.NotReady;
            _animator = GetComponent<Animator>();
            data = CurrentStatus();
            currentData = CurrentStatus();

            if (_vehicleLights.IsReady)
            {
                DefaultData();
            }
            else
            {
                _vehicleLights.OnReady += OnVehicleLightsReady;
            }
        }

        private ReplayAnimatorData CurrentStatus()
        {
            // Without an Animator, the snapshot is speed 0 and not playing.
            return _animator != null
                ? new ReplayAnimatorData(
                    _animator.speed,
                    _animator.GetCurrentAnimatorStateInfo(_animator.GetLayerIndex("Wipers")).IsName("Wipers"))
                : new ReplayAnimatorData(0.0f, false);
        }

        private void OnVehicleLightsReady()
        {
            _vehicleLights.OnReady -= OnVehicleLightsReady;

            DefaultData();
        }

        private void DefaultData()
        {
            if (ObjectUtil.IsNotNull(_vehicleLights))
            {
                _vehicleLights.OnReady -= DefaultData;
            }

            // Writes this object's own InstanceID, which the wipers player later passes to
            // GetReplayObjectById.
            int id = GetComponent<RegistrableIdentity>().InstanceID;

            Writer.Write(id);
            Status = RecordStatus.Ready;
        }

        protected override void DoRecord()
        {
            // Shares the reference with currentData. HasToRecord builds a new instance each call.
            data = currentData;
            data.Write(Writer);
        }

        protected override bool HasToRecord()
        {
            currentData = CurrentStatus();

            // Example: going from (1, true) to (1.5, true) records, and going from (1, true) to
            // (1, false) records regardless of speed. The speeds are compared exactly, so any
            // change counts.
            if (data.IsPlaying.Equals(currentData.IsPlaying))
            {
                return !data.Velocity.Equals(currentData.Velocity);
            }

            return true;
        }

        public override bool ShouldAddRecorder()
        {
            return ObjectUtil.IsNotNull(GetComponent<WiperDescriptor>());
        }

        public override void DefaultConfiguration()
        {
            base.DefaultConfiguration();
            Rate = 6;
            MemoryReservationInKiloBytes = 500;
        }

        protected override void WriteDefaultData()
        {
        }
    }
}
