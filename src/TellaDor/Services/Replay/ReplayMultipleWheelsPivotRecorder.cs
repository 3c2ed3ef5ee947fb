/*
 * Writes once, on the first frame, the ObjectPositionY of the first transform pivot of each
 * WheelsPivotDescriptor under the object. The default data before it holds their count as a short.
 */
using System.Collections.Generic;
using System.Linq;
using TellaDor.Services.Replay.DataTypes;

namespace TellaDor.Services.Replay
{
    /// <summary>
    /// Records, once, the texture atlas row that each of the object's wheel pivots shows (objects with more than one).
    /// </summary>
    public class ReplayMultipleWheelsPivotRecorder : ReplayBaseRecorder
    {
        private List<WheelsPivotDescriptor> descriptors;
        private ReplayMultipleIntData data;

        public override RecorderID ID => RecorderID.WHEELSV2;

        protected override void Init()
        {
            descriptors = GetComponentsInChildren<WheelsPivotDescriptor>().ToList();
        }

        protected override void WriteDefaultData()
        {
            Writer.Write((short)descriptors.Count);
        }

        protected override void DoRecord()
        {
            int[] rows = new int[descriptors.Count];
            for (int i = 0; i < descriptors.Count; i++)
            {
                // Only the first pivot of each descriptor is read; its other pivots are not
                // recorded.
                rows[i] = descriptors[i].TransformPivots[0].ObjectPositionY;
            }
            data = new ReplayMultipleIntData(rows);
            data.Write(Writer);
        }

        protected override bool HasToRecord()
        {
            return FirstFrame;
        }

        public override bool ShouldAddRecorder()
        {
            // Added only when there are two or more wheel pivot descriptors; an object with a
            // single one does not get this recorder.
            return GetComponentsInChildren<WheelsPivotDescriptor>().Length > 1;
        }

        public override void DefaultConfiguration()
        {
            base.DefaultConfiguration();
            Rate = 1;
            MemoryReservationInKiloBytes = 1;
        }
    }
}
