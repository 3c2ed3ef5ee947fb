/*
 * Records the first wheel pivot's vertical position for objects that carry a
 * WheelsPivotDescriptor; ReplayCompatibility sends its WHEELS data to ReplayWheelsPivotPlayer.
 */
using TellaDor.Services.Replay.DataTypes;
using TellaDor.Services.Registry;

namespace TellaDor.Services.Replay
{
    public class ReplayWheelsPivotRecorder : ReplayBaseRecorder
    {
        private WheelsPivotDescriptor descriptor;
        private ReplayEnumData color;

        public override RecorderID ID
        {
            get { return RecorderID.WHEELS; }
        }

        protected override void WriteDefaultData()
        {
        }

        protected override void Init()
        {
            descriptor = GetComponent<WheelsPivotDescriptor>();
        }

        protected override void DoRecord()
        {
            // Only the first pivot's value is stored, and the player copies it to every pivot.
            color = new ReplayEnumData(descriptor.TransformPivots[0].ObjectPositionY);
            color.Write(Writer);
        }

        protected override bool HasToRecord()
        {
            // Records only when FirstFrame is true.
            return FirstFrame;
        }

        public override bool ShouldAddRecorder()
        {
            return GetComponent<WheelsPivotDescriptor>().IsNotNull();
        }

        public override void DefaultConfiguration()
        {
            base.DefaultConfiguration();

            Rate = 1;
            MemoryReservationInKiloBytes = 1;
        }
    }
}
