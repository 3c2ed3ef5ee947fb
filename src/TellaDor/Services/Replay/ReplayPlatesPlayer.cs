/*
 * Applies a recorded plate position to a vehicle's plate descriptor during replay. InitPlayer
 * builds a PlateCreator in replay mode. Play writes the recorded value to every pivot and
 * reapplies the creator settings. It does this only when the first pivot allows random positions,
 * and either this is the first frame or the value differs.
 */
using System;
using System.IO;
using TellaDor.Services.Replay.DataTypes;
using TellaDor.SimulatorModes;
using UnityEngine;
using Random = UnityEngine.Random;

namespace TellaDor.Services.Replay
{
    public class ReplayPlatesPlayer : ReplayBasePlayer<ReplayEnumData>
    {

        private bool _firstFrame = true;
        private PlateDescriptor _descriptor;
        private PlateCreator _creator;
        
        public override void InitPlayer()
        {
            _descriptor = GetComponentInChildren<PlateDescriptor>();
            _creator = DescriptorCreators<PlateDescriptor, PlateCreator>.Create(gameObject);
            _creator.InitializeCreator(Mode.Replay);
        }


        public override void Play(int index)
        {
            
            ReplayEnumData data = RecordData.Get(index);
            // After the first frame, an unchanged value skips the rebuild.
            if (!_firstFrame && _descriptor.TransformPivots[0].ObjectPositionY == data.Value)
                return;
            // With random positions disabled, the recorded value is ignored and the plate keeps
            // its own setting.
            if (!_descriptor.TransformPivots[0].RandomPositionEnable)
            {
                _firstFrame = false;
                return;   
            }
            foreach (var pivots in _descriptor.TransformPivots)
            {
                pivots.ObjectPositionY = data.Value;
            }

            _creator.SetSettings();
            _firstFrame = false;
        }


        public override void LoadDefaultData(BinaryReader reader)
        {

        }

    }
}
