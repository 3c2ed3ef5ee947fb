/*
 * Records once the vertical position of each non-cargo vehicle texture descriptor, so the replay
 * can rebuild the optional cargo pieces. Init gathers the descriptors the same way as
 * ReplayOptionalCargoPlayer. WriteDefaultData writes their count as the header, and DoRecord packs
 * each piece's position with its index into one int array, on the first frame only.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using TellaDor.Services.Replay.DataTypes;

namespace TellaDor.Services.Replay
{
    public class ReplayOptionalCargoRecorder : ReplayBaseRecorder
    {
        private List<VehicleTextureDescriptor> _descriptors;
        private ReplayMultipleIntData value;

        public override RecorderID ID
        {
            get
            {
                return RecorderID.OPTIONAL_CARGO_PIECES;
            }
        }

        protected override void WriteDefaultData()
        {
            // The player reads this as Int16 to size its arrays, so the count must fit in a short.
            Writer.Write((Int16) _descriptors.Count);
        }

        protected override void Init()
        {
            _descriptors = new List<VehicleTextureDescriptor>();
            _descriptors.AddRange(GetComponentsInChildren<VehicleTextureDescriptor>(true));
            for (int i = 0; i < _descriptors.Count; i++)
            {
                if(ObjectUtil.IsNotNull(_descriptors[i].GetComponent<CargoDescriptor>()))
                {
                    _descriptors.Remove(_descriptors[i]);
                    i--;
                }
            }
        }

        protected override void DoRecord()
        {
            int[] data = new int[_descriptors.Count];
            for (int i = 0; i < _descriptors.Count; i++)
            {
                // Only the first pivot is read, and adding 100 * i tags the value with its slot;
                // slot 1 at position 4 becomes 104.
                data[i] = (100 * i) + _descriptors[i].TransformPivots[0].ObjectPositionY;
            }
            value = new ReplayMultipleIntData(data);
            value.Write(Writer);
        }

        protected override bool HasToRecord()
        {
            // Recording happens on the first frame only.
            return FirstFrame;
        }

        public override bool ShouldAddRecorder()
        {
            var descriptor = GetComponent<OptionalCargoSync>();
            // Only objects carrying OptionalCargoSync get this recorder.
            return ObjectUtil.IsNotNull(descriptor);
        }

        public override void DefaultConfiguration()
        {
            base.DefaultConfiguration();
            Rate = 1;
            MemoryReservationInKiloBytes = 1;
        }

    }
}
