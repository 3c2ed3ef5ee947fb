/*
 * Records the handlebar transform. Init caches the handlebar from HandlebarDescriptor. A pass
 * records only when HasMoved reports movement, and DoRecord then captures and writes a new
 * ReplayTransformData of the current transform. No header is written.
 */
using TellaDor.Services.Replay.DataTypes;
using UnityEngine;

namespace TellaDor.Services.Replay
{
    public class ReplayUserVehicleMotorBikeRecorder : ReplayBaseRecorder
    {
        private Transform handleBar;
        private ReplayTransformData data;

        public override RecorderID ID => RecorderID.USERVEHICLE_HANDLEBAR;

        protected override void Init()
        {
            handleBar = GetComponent<HandlebarDescriptor>().handlebar;
            data = new ReplayTransformData(handleBar);
        }

        protected override void WriteDefaultData()
        {
        }

        protected override void DoRecord()
        {
            // Takes a new snapshot at write time instead of reusing the one from Init.
            data = new ReplayTransformData(handleBar);
            data.Write(Writer);
        }

        protected override bool HasToRecord()
        {
            return handleBar.HasMoved();
        }

        public override bool ShouldAddRecorder()
        {
            return ObjectUtil.IsNotNull(GetComponent<HandlebarDescriptor>());
        }

        public override void DefaultConfiguration()
        {
            base.DefaultConfiguration();
            MemoryReservationInKiloBytes = 2000;
        }
    }
}
