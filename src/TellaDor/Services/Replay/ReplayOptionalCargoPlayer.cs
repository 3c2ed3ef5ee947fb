/*
 * Restores the vertical position chosen for each optional plate or wheel-pivot piece of a vehicle
 * when a replay starts. InitPlayer collects the vehicle's texture descriptors, leaving out cargo
 * ones. LoadData reads a piece count and then the recorded frames. The first Play call decodes
 * each packed value and rebuilds the matching plate or wheel-pivot creator in replay mode, and
 * later Play calls return at once.
 */
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using TellaDor.Services.Replay.DataTypes;
using TellaDor.SimulatorModes;

namespace TellaDor.Services.Replay
{
    public class ReplayOptionalCargoPlayer : ReplayBasePlayer<ReplayMultipleIntData>
    {

        /// <summary>
        /// Cleared after the first Play, so recorded values are applied once and later frames never
        /// re-run the creators.
        /// </summary>
        private bool firstFrame = true;
        private List<VehicleTextureDescriptor> _descriptors;
        private PlateCreator _plateCreator;
        private WheelPivotCreator _wheelPivotCreator;
        private int _length;
        
        #region Public_Methods

        public override void InitPlayer()
        {
            _descriptors = new List<VehicleTextureDescriptor>();
            // Inactive children are included; the list order must match the recorder's list so
            // that index i names the same piece on both sides.
            _descriptors.AddRange(GetComponentsInChildren<VehicleTextureDescriptor>(true));
            for (int i = 0; i < _descriptors.Count; i++)
            {
                if(ObjectUtil.IsNotNull(_descriptors[i].GetComponent<CargoDescriptor>()))
                {
                    // Removing an entry shifts the later entries down one slot, so i is stepped
                    // back to check the entry that moved into the current slot.
                    _descriptors.Remove(_descriptors[i]);
                    i--;
                }
            }
        }

        public override void Play(int index)
        {
            
            if (!firstFrame)
                return;
            ReplayMultipleIntData data = RecordData.Get(index);
            for (int i = 0; i < _descriptors.Count; i++)
            {
                if (_descriptors[i] is PlateDescriptor)
                {
                    _plateCreator = DescriptorCreators<PlateDescriptor, PlateCreator>.Create(
                        _descriptors[i].gameObject);
                    _plateCreator.InitializeCreator(Mode.Replay);
                    foreach (var pivot in _plateCreator.Descriptor.TransformPivots)
                    {
                        // Undoes the recorder's packing of 100 * index + position; for example,
                        // piece 2 recorded as 203 gives 203 - 200 = 3.
                        pivot.ObjectPositionY = data.Status[i] - i * 100;
                    }
                    _plateCreator.SetSettings();
                }
                else if (_descriptors[i] is WheelsPivotDescriptor)
                {
                    _wheelPivotCreator = DescriptorCreators<WheelsPivotDescriptor, WheelPivotCreator>.Create(
                        _descriptors[i].gameObject);
                    _wheelPivotCreator.InitializeCreator(Mode.Replay);
                    foreach (var pivot in _wheelPivotCreator.Descriptor.TransformPivots)
                    {
                        pivot.ObjectPositionY = data.Status[i] - i * 100;
                    }
                    _wheelPivotCreator.SetSettings();
                }
            }
            firstFrame = false;
        }

        public override void LoadDefaultData(BinaryReader reader)
        {
            // The piece count written by the recorder sets the size of each frame's int array.
            _length = reader.ReadInt16();
        }
        public override void LoadData(BinaryReader reader, int lastIndex)
        {
            LoadDefaultData(reader);
            int frame = -1;
            // Each record is an Int32 frame number followed by the values, and a frame number of
            // -1 ends the stream.
            while ((frame = reader.ReadInt32()) != -1)
            {
                ReplayMultipleIntData data = new ReplayMultipleIntData(_length);
                data.Read(reader);
                RecordData.Add(frame, data);
            }
            RecordData.FinishTimeline(lastIndex);
        }


        #endregion

    }
}
