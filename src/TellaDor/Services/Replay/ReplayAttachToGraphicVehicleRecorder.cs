/*
 * Records, every 15 frames, which vehicle the object hangs from. The vehicle is the nearest
 * VehicleMeshDescriptor on the object or its ancestors, identified by its RegistrableIdentity's
 * InstanceID, or 0 when there is none. A value is written only when that id differs from the last
 * one written. The player uses this id to find the replay object to parent to.
 */
using TellaDor.Services.Registry;
using TellaDor.Services.Replay.DataTypes;

namespace TellaDor.Services.Replay
{
    /// <summary>
    /// Records the vehicle model (its replay instance id, 0 for none) that an object attached to the vehicle graphic hangs from.
    /// </summary>
    public class ReplayAttachToGraphicVehicleRecorder : ReplayBaseRecorder
    {
        private ReplayIntData currentStatus;

        public override RecorderID ID => RecorderID.RTATTACH;

        protected override void Init()
        {
            currentStatus = GetCurrentStatus();
        }

        protected override void WriteDefaultData()
        {
        }

        protected override void DoRecord()
        {
            currentStatus = GetCurrentStatus();
            currentStatus.Write(Writer);
        }

        protected override bool HasToRecord()
        {
            // Only the id is compared, so moving inside the same vehicle writes nothing.
            return currentStatus.Value != GetCurrentStatus().Value;
        }

        public override bool ShouldAddRecorder()
        {
            return ObjectUtil.IsNotNull(GetComponent<AttachToVehicleGraphicSync>());
        }

        public override void DefaultConfiguration()
        {
            base.DefaultConfiguration();
            Rate = 15;
            MemoryReservationInKiloBytes = 1;
        }

        private ReplayIntData GetCurrentStatus()
        {
            // GetComponentInParent searches the object itself and then its ancestors.
            VehicleMeshDescriptor vehicle = GetComponentInParent<VehicleMeshDescriptor>();
            // When a vehicle is found, it must carry a RegistrableIdentity, otherwise reading
            // InstanceID throws.
            return new ReplayIntData(ObjectUtil.IsNull(vehicle) ? 0 : vehicle.GetComponent<RegistrableIdentity>().InstanceID);
        }
    }
}
