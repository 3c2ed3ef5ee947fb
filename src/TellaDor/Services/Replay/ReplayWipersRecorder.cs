/*
 * Records wiper animation speed and whether the Wipers state is playing, writing a frame only when
 * either one changes. Recording stays NotReady until the vehicle lights controller is ready. At
 * that point the object's RegistrableIdentity InstanceID is written as default data, which the
 * player uses to find the vehicle.
 */
using UnityEngine;
using TellaDor.Services.Replay.DataTypes;
using TellaDor.Services.Registry;
using Zenject;

namespace TellaDor.Services.Replay
{
    public class ReplayWipersRecorder : ReplayBaseRecorder
    {
        [Inject]
        IVehicleLightsController _vehicleLights;

        private Animator _animator;
        private ReplayAnimatorData data;
        private ReplayAnimatorData currentData;

        public override RecorderID ID
        {
            get { return RecorderID.WIPERS; }
        }

        protected override void Init()
        {
            // NotReady holds off recording until DefaultData has written the id.
            Status = RecordStatus.NotReady;

            _animator = GetComponent<VehicleWipersDescriptor>().WiperAnimator;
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
            // The flag is true when the current state on the Wipers layer is named Wipers.
            return new ReplayAnimatorData(
                _animator.speed,
                _animator.GetCurrentAnimatorStateInfo(_animator.GetLayerIndex("Wipers")).IsName("Wipers"));
        }

        private void OnVehicleLightsReady()
        {
            _vehicleLights.OnReady -= OnVehicleLightsReady;
            DefaultData();
        }

        private void DefaultData()
        {
            if (_vehicleLights.IsNotNull())
                _vehicleLights.OnReady -= DefaultData;

            int id = GetComponent<RegistrableIdentity>().InstanceID;
            Writer.Write(id);

            Status = RecordStatus.Ready;
        }

        protected override void DoRecord()
        {
            // Writes the snapshot taken by the latest HasToRecord call and keeps it as the
            // baseline for the next comparison.
            data = currentData;
            data.Write(Writer);
        }

        protected override bool HasToRecord()
        {
            // Example: with a baseline of speed 1 and playing, a current speed 1 and playing gives
            // false, speed 2 and playing gives true, and any change of the playing flag gives
            // true.
            currentData = CurrentStatus();
            if (data.IsPlaying.Equals(currentData.IsPlaying))
                return !data.Velocity.Equals(currentData.Velocity);
            return true;
        }

        public override bool ShouldAddRecorder()
        {
            return GetComponent<VehicleWipersDescriptor>().IsNotNull();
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
