/*
 * Records the active state of each object in OptionalGameObjectsDescriptor as a list of flags.
 * WriteDefaultData writes the flag count that the optional-object player reads first. After that,
 * an entry is written only when the flag list differs from the last one written.
 */
using TellaDor.Services.Replay.DataTypes;
using System.Linq;
using UnityEngine;

namespace TellaDor.Services.Replay
{
    public class ReplayUserVehicleOptionalGoRecorder : ReplayBaseRecorder
    {
        private OptionalGameObjectsDescriptor descriptor;
        private ReplayMultipleBoolData data;
        private ReplayMultipleBoolData currentData;

        public override RecorderID ID => RecorderID.USERVEHICLE_OPTIONALGO;

        protected override void Init()
        {
            descriptor = GetComponent<OptionalGameObjectsDescriptor>();
            // Both snapshots start equal, so the first pass writes only if something has changed
            // since Init.
            data = CurrentStatus();
            currentData = CurrentStatus();
        }

        protected override void WriteDefaultData()
        {
            Writer.Write((short)CurrentStatus().Status.Count);
        }

        protected override void DoRecord()
        {
            // Shares the reference with currentData. This is safe because HasToRecord creates a
            // new snapshot every time.
            data = currentData;
            data.Write(Writer);
        }

        protected override bool HasToRecord()
        {
            currentData = CurrentStatus();
            return !data.Equals(currentData);
        }

        public override bool ShouldAddRecorder()
        {
            return ObjectUtil.IsNotNull(GetComponent<OptionalGameObjectsDescriptor>());
        }

        public override void DefaultConfiguration()
        {
            base.DefaultConfiguration();
            Rate = 15;
            MemoryReservationInKiloBytes = 1;
        }

        private ReplayMultipleBoolData CurrentStatus()
        {
            return new ReplayMultipleBoolData(
                descriptor.optionalGameObjects
                    .Select(go => go.activeInHierarchy)
                    .ToList()
            );
        }
    }
}
