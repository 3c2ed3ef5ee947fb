/*
 * Plays back the wheel pivot height recorded for each object and applies it to every pivot through
 * a creator initialized in replay mode.
 */
using System.IO;
using TellaDor.Simulators;
using TellaDor.Services.Replay.DataTypes;
using TellaDor.SimulatorModes;

namespace TellaDor.Services.Replay
{
    public class ReplayWheelsPivotPlayer : ReplayBasePlayer<ReplayEnumData>
    {
        private WheelsPivotDescriptor _descriptor;
        private WheelPivotCreator _creator;
        private bool _firstFrame = true;

        public override void InitPlayer()
        {
            _descriptor = GetComponent<WheelsPivotDescriptor>();
            _creator = DescriptorCreators<WheelsPivotDescriptor, WheelPivotCreator>.Create(gameObject);
            _creator.InitializeCreator(Mode.Replay);
        }

        public override void Play(int index)
        {
            var data = RecordData.Get(index);

            // After the first frame, nothing is done while the recorded value equals the first
            // pivot's current value.
            if (_firstFrame == false && _descriptor.TransformPivots[0].ObjectPositionY == data.Value)
                return;

            // When random positioning is disabled on the first pivot, the recorded value is never
            // applied.
            if (_descriptor.TransformPivots[0].RandomPositionEnable == false)
            {
                _firstFrame = false;
                return;
            }

            foreach (var wheels in _descriptor.TransformPivots)
            {
                wheels.ObjectPositionY = data.Value;
            }

            _creator.SetSettings();
            _firstFrame = false;
        }

        /// <summary>
        /// Reads nothing, because ReplayWheelsPivotRecorder writes no default data.
        /// </summary>
        public override void LoadDefaultData(BinaryReader reader)
        {
        }
    }
}
