/*
 * Collects seventeen excavator parts into a fixed-order list in Init and writes that count as the
 * stream header. After the forced first record, a transform snapshot of every part is written
 * whenever AnyHasMoved reports a change, checked every sixth frame with a 500 KB initial buffer.
 */
using System.Collections.Generic;
using TellaDor.Services.Replay.DataTypes;
using UnityEngine;

namespace TellaDor.Services.Replay
{
    /// <summary>
    /// Records the arm of an excavator: swing, boom, stick and bucket axes, their cylinders and the bellcrank.
    /// </summary>
    public class ReplayExcavatorRecorder : ReplayBaseRecorder
    {
        private List<Transform> _excavatorComponents = new List<Transform>();
        private ReplayMultipleTransformData _data;

        public override RecorderID ID => RecorderID.EXCAVATOR;

        public override bool ShouldAddRecorder()
        {
            return ObjectUtil.IsNotNull(GetComponent<ExcavatorDescriptor>());
        }

        public override void DefaultConfiguration()
        {
            base.DefaultConfiguration();
            Rate = 6;
            MemoryReservationInKiloBytes = 500;
        }

        protected override void WriteDefaultData()
        {
            // Runs after Init in StartRecord, so the list is already filled and this writes 17.
            Writer.Write((short)_excavatorComponents.Count);
        }

        protected override void Init()
        {
            var excavator = GetComponent<ExcavatorDescriptor>();

            // Axes come first, then the boom, stick and bucket cylinders (axis, piston and link
            // each), then the bellcrank. ReplayExcavatorPlayer relies on this exact order.
            _excavatorComponents.Add(excavator.swingAxis);
            _excavatorComponents.Add(excavator.boomAxis);
            _excavatorComponents.Add(excavator.stickAxis);
            _excavatorComponents.Add(excavator.bucketAxis);

            _excavatorComponents.Add(excavator.boomCylinder.axis);
            _excavatorComponents.Add(excavator.boomCylinder.piston);
            _excavatorComponents.Add(excavator.boomCylinder.link);

            _excavatorComponents.Add(excavator.stickCylinder.axis);
            _excavatorComponents.Add(excavator.stickCylinder.piston);
            _excavatorComponents.Add(excavator.stickCylinder.link);

            _excavatorComponents.Add(excavator.bucketCylinder.axis);
            _excavatorComponents.Add(excavator.bucketCylinder.piston);
            _excavatorComponents.Add(excavator.bucketCylinder.link);

            _excavatorComponents.Add(excavator.bellcrank.axis);
            _excavatorComponents.Add(excavator.bellcrank.front);
            _excavatorComponents.Add(excavator.bellcrank.bucketAxis);
            _excavatorComponents.Add(excavator.bellcrank.bucketLink);

            _data = new ReplayMultipleTransformData(_excavatorComponents);
        }

        protected override void DoRecord()
        {
            // A fresh snapshot on each record reads the parts' current transforms in list order.
            _data = new ReplayMultipleTransformData(_excavatorComponents);
            _data.Write(Writer);
        }

        protected override bool HasToRecord()
        {
            // Every part is checked, so motion in any single one writes a snapshot of all
            // seventeen.
            return _excavatorComponents.AnyHasMoved();
        }
    }
}
