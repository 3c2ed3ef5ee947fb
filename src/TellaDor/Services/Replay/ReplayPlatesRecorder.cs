/*
 * Records on the first frame only the first pivot position of a vehicle's single plate descriptor.
 * The recorder is added only when exactly one PlateDescriptor is found among active children, and
 * Init takes that one.
 */
using TellaDor.Services.Replay.DataTypes;
using UnityEngine;

namespace TellaDor.Services.Replay
{
    public class ReplayPlatesRecorder : ReplayBaseRecorder
    {
        
        private PlateDescriptor descriptor;
        private ReplayEnumData color;
        
        public override RecorderID ID
        {
            get
            {
                return RecorderID.PLATE;
            }
        }
        
        protected override void WriteDefaultData()
        {
        }

        protected override void Init()
        {
            // ShouldAddRecorder guarantees that exactly one element exists at setup time.
            descriptor = GetComponentsInChildren<PlateDescriptor>()[0];
        }

        protected override void DoRecord()
        {
            // Only pivot 0 is recorded, and the player copies the value to all pivots.
            color = new ReplayEnumData(descriptor.TransformPivots[0].ObjectPositionY);
            color.Write(Writer);
        }

        protected override bool HasToRecord()
        {
            return FirstFrame;
        }
        
        public override bool ShouldAddRecorder()
        {
            return GetComponentsInChildren<PlateDescriptor>().Length == 1;
        }

        public override void DefaultConfiguration()
        {
            base.DefaultConfiguration();
            Rate = 1;
            MemoryReservationInKiloBytes = 1;
        }

    }
}
