/*
 * Records the rotation of a single front wheel of a traffic vehicle, writing a sample whenever
 * that wheel's rotation has changed since the last sample. The player applies this one rotation to
 * all wheels.
 */
using System.Linq;
using TellaDor.Services.Replay.DataTypes;
using UnityEngine;

namespace TellaDor.Services.Replay
{
    public class ReplayTrafficVehicleWheelsRecorder : ReplayBaseRecorder
    {
        public override RecorderID ID => RecorderID.TRAFFICVEHICLE_WHEELS;

        private ReplayRotationData currentRotation;
        private Transform recordableWheel;

        protected override void Init()
        {
            // FrontWheels must contain at least one wheel, because First throws on an empty
            // sequence.
            recordableWheel = GetComponent<WheelsPivotDescriptor>().FrontWheels.First();
            currentRotation = new ReplayRotationData(recordableWheel);
        }

        protected override void WriteDefaultData()
        {
        }

        protected override void DoRecord()
        {
            currentRotation = new ReplayRotationData(recordableWheel);
            currentRotation.Write(Writer);
        }

        protected override bool HasToRecord()
        {
            // Quaternion.Equals compares the components exactly, so any tiny rotation change
            // triggers a record.
            return !currentRotation.Rotation.Equals(recordableWheel.rotation);
        }

        public override bool ShouldAddRecorder()
        {
            return ObjectUtil.IsNotNull(GetComponent<WheelsPivotDescriptor>());
        }

        public override void DefaultConfiguration()
        {
            base.DefaultConfiguration();
            Rate = 2;
            // Sets a rate of 2 and a 1500 KB reservation, in place of the base defaults.
            MemoryReservationInKiloBytes = 1500;
        }
    }
}
