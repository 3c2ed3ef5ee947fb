/*
 * Records the vehicle's current skin id as a ReplayEnumData. HasToRecord fires only when a current
 * skin exists and its id, cast to short, differs from the last written value. DoRecord then stores
 * that id. The recorder is added only for descriptors with at least one skin.
 */
using TellaDor.Services.Replay.DataTypes;
using UnityEngine;

namespace TellaDor.Services.Replay
{
    public class ReplayVehicleSkinRecorder : ReplayBaseRecorder
    {
        private VehicleMeshDescriptor descriptor;
        private ReplayEnumData data;

        public override RecorderID ID => RecorderID.VEHICLE_SKIN;

        protected override void Init()
        {
            descriptor = GetComponent<VehicleMeshDescriptor>();
            // Default-constructed, so the first pass records whenever the current id differs from
            // that default value.
            data = new ReplayEnumData();
        }

        protected override void WriteDefaultData() { }

        protected override void DoRecord()
        {
            data = new ReplayEnumData(ObjectUtil.IsNotNull(descriptor.CurrentSkin) ?
                (int)descriptor.CurrentSkin.id : 0);
            data.Write(Writer);
        }

        protected override bool HasToRecord()
        {
            return ObjectUtil.IsNotNull(descriptor.CurrentSkin) &&
               !((short)descriptor.CurrentSkin.id == data.Value);
        }

        public override bool ShouldAddRecorder()
        {
            var mainSkinnedMesh = GetComponent<VehicleMeshDescriptor>();

            // A descriptor with an empty skins list gets no recorder.
            return ObjectUtil.IsNotNull(mainSkinnedMesh) && mainSkinnedMesh.skins.Count > 0;
        }

        public override void DefaultConfiguration()
        {
            base.DefaultConfiguration();
            Rate = 15;
            MemoryReservationInKiloBytes = 1;
        }
    }
}
