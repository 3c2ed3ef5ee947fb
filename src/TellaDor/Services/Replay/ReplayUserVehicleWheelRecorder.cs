/*
 * Records wheel transforms gathered from WheelsDescriptor. WriteDefaultData writes the wheel count
 * as Int16. A pass records only when AnyHasMoved reports movement among the wheels, and then a
 * fresh snapshot of all wheels is written.
 */
using TellaDor.Services.Replay.DataTypes;
using UnityEngine;

namespace TellaDor.Services.Replay
{
    public class ReplayUserVehicleWheelRecorder : ReplayBaseRecorder
    {
        private System.Collections.Generic.List<Transform> axles = new System.Collections.Generic.List<Transform>();
        private ReplayMultipleTransformData data;

        public override RecorderID ID => RecorderID.USERVEHICLE_WHEELS;

        protected override void Init()
        {
            var allWheels = GetComponent<WheelsDescriptor>().GetAllTransformWheels();

            foreach (Transform wheel in allWheels)
            {
                axles.Add(wheel);
            }

            // Initial snapshot from Init. DoRecord replaces it with a new one each time it writes.
            data = new ReplayMultipleTransformData(axles);
        }

        protected override void WriteDefaultData()
        {
            Writer.Write((short)axles.Count);
        }

        protected override void DoRecord()
        {
            data = new ReplayMultipleTransformData(axles);
            data.Write(Writer);
        }

        protected override bool HasToRecord()
        {
            return axles.AnyHasMoved();
        }

        public override bool ShouldAddRecorder()
        {
            // Relies on the implicit bool conversion of a Unity object: true only when the
            // component exists.
            return GetComponent<WheelsDescriptor>();
        }

        public override void DefaultConfiguration()
        {
            base.DefaultConfiguration();
            Rate = 2;
            MemoryReservationInKiloBytes = 2500;
        }
    }
}
