/*
 * Records the transforms of a wheel loader's thirteen moving parts: boom, bucket, steering,
 * bellcrank and cylinder pieces. Init fills the part list in a fixed order, and WriteDefaultData
 * writes its count as Int16. Each pass writes a fresh snapshot of all parts whenever AnyHasMoved
 * reports movement in any of them. Dispose clears the list before the base cleanup.
 */
using System.Collections.Generic;
using System.Linq;
using TellaDor.Services.Replay.DataTypes;
using UnityEngine;

namespace TellaDor.Services.Replay
{
    public class ReplayWheelLoaderRecorder : ReplayBaseRecorder
    {
        private List<Transform> _wheelLoaderComponents = new List<Transform>();
        private ReplayMultipleTransformData _data;
        private ReplayMultipleTransformData _lastCompared;

        public override RecorderID ID => RecorderID.WHEELLOADER_TRANSFORMS;

        public override bool ShouldAddRecorder()
        {
            return ObjectUtil.IsNotNull(GetComponent<WheelLoaderDescriptor>());
        }

        public override void DefaultConfiguration()
        {
            base.DefaultConfiguration();
            Rate = 6;
            MemoryReservationInKiloBytes = 500;
        }

        protected override void WriteDefaultData()
        {
            // The count is 13 once Init has filled the list.
            Writer.Write((short)_wheelLoaderComponents.Count);
        }

        protected override void Init()
        {
            var wheelLoader = GetComponent<WheelLoaderDescriptor>();

            // This order is part of the stream format. Entries hold transforms by position, so
            // reordering or inserting parts here changes what each recorded slot means.
            _wheelLoaderComponents.Add(wheelLoader.boomAxis);
            _wheelLoaderComponents.Add(wheelLoader.bucketAxis);
            _wheelLoaderComponents.Add(wheelLoader.steeringAxis);
            _wheelLoaderComponents.Add(wheelLoader.bellcrank.axis);
            _wheelLoaderComponents.Add(wheelLoader.bellcrank.front);
            _wheelLoaderComponents.Add(wheelLoader.bellcrank.bucketAxis);
            _wheelLoaderComponents.Add(wheelLoader.bellcrank.bucketLink);
            _wheelLoaderComponents.Add(wheelLoader.boomCylinder.axis);
            _wheelLoaderComponents.Add(wheelLoader.boomCylinder.link);
            _wheelLoaderComponents.Add(wheelLoader.boomCylinder.piston);
            _wheelLoaderComponents.Add(wheelLoader.bucketCylinder.axis);
            _wheelLoaderComponents.Add(wheelLoader.bucketCylinder.piston);
            _wheelLoaderComponents.Add(wheelLoader.bucketCylinder.link);

            _data = new ReplayMultipleTransformData(_wheelLoaderComponents);
            _lastCompared = new ReplayMultipleTransformData(_wheelLoaderComponents);
        }

        protected override void DoRecord()
        {
            // A new snapshot of every part is taken, even if only one part moved.
            _data = new ReplayMultipleTransformData(_wheelLoaderComponents);
            _data.Write(Writer);
        }

        protected override bool HasToRecord()
        {
            return _wheelLoaderComponents.AnyHasMoved();
        }

        protected override void Dispose()
        {
            // The null check makes a second Dispose skip the clearing.
            if (_wheelLoaderComponents != null)
            {
                _wheelLoaderComponents.Clear();
                _wheelLoaderComponents = null;
            }

            // Base cleanup runs after this class's own list has been released.
            base.Dispose();
        }
    }
}
