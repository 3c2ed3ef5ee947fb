/*
 * Gathers the dumper's moving parts into one list in Init and writes the list's count as the
 * stream header. After the forced first record, a snapshot of all parts is written whenever
 * AnyHasMoved reports a change, checked every sixth frame.
 */
using System.Collections.Generic;
using TellaDor.Services.Replay.DataTypes;
using UnityEngine;

namespace TellaDor.Services.Replay
{
    /// <summary>
    /// Records the dump body of a dumper: its axis and the telescopic cylinder (axis, pistons, link).
    /// </summary>
    public class ReplayDumperRecorder : ReplayBaseRecorder
    {
        private List<Transform> _dumperComponents = new List<Transform>();
        private ReplayMultipleTransformData _data;

        public override RecorderID ID => RecorderID.DUMPER;

        public override bool ShouldAddRecorder()
        {
            return ObjectUtil.IsNotNull(GetComponent<DumperDescriptor>());
        }

        public override void DefaultConfiguration()
        {
            base.DefaultConfiguration();
            Rate = 6;
            MemoryReservationInKiloBytes = 500;
        }

        protected override void WriteDefaultData()
        {
            // WriteDefaultData runs after Init in StartRecord, so the list is already filled when
            // its count is written; for example, two pistons give a count of 5.
            Writer.Write((short)_dumperComponents.Count);
        }

        protected override void Init()
        {
            var dumper = GetComponent<DumperDescriptor>();

            _dumperComponents.Add(dumper.dumpAxis);
            _dumperComponents.Add(dumper.telescopicCylinder.axis);
            foreach (var piston in dumper.telescopicCylinder.pistons)
            {
                _dumperComponents.Add(piston.t);
            }
            _dumperComponents.Add(dumper.telescopicCylinder.link);

            _data = new ReplayMultipleTransformData(_dumperComponents);
        }

        protected override void DoRecord()
        {
            // A new snapshot on each record captures the parts' current transforms in list order.
            _data = new ReplayMultipleTransformData(_dumperComponents);
            _data.Write(Writer);
        }

        protected override bool HasToRecord()
        {
            return _dumperComponents.AnyHasMoved();
        }
    }
}
