/*
 * Records the ramp transform named by this object's RampDescriptor each time ReplayUtils.HasMoved
 * reports movement. Only objects with a RampDescriptor get this recorder.
 */
using TellaDor.Services.Registry;
using TellaDor.Services.Replay.DataTypes;
using UnityEngine;

namespace TellaDor.Services.Replay
{
    public class ReplayRampRecorder : ReplayBaseRecorder
    {
        private Transform ramp;
        private ReplayTransformData data;
        
        public override RecorderID ID
        {
            get
            {
                return RecorderID.RAMP;
            }
        }

        protected override void Init()
        {
            ramp = GetComponent<RampDescriptor>().ramp;
            data = new ReplayTransformData(ramp);
        }

        protected override void WriteDefaultData()
        {
        }

        protected override void DoRecord()
        {
            data = new ReplayTransformData(ramp);
            data.Write(Writer);
        }

        protected override bool HasToRecord()
        {
            // A record is written only for frames where the ramp moved.
            return ReplayUtils.HasMoved(ramp);
        }

        public override bool ShouldAddRecorder()
        {
            return ObjectUtil.IsNotNull(GetComponent<RampDescriptor>());
        }
        
        public override void DefaultConfiguration()
        {
            base.DefaultConfiguration();
            MemoryReservationInKiloBytes = 2000;
        }
    }
}
