/*
 * Replays a recorded position and euler rotation onto this object's transform. Position and
 * rotation are applied independently, and each is skipped when any of its components is NaN, so
 * one can update while the other keeps its previous value.
 */
using System.IO;
using TellaDor.Services.Replay.DataTypes;
using Zenject;

namespace TellaDor.Services.Replay
{
    public class ReplayTransformPlayer : ReplayBasePlayer<ReplayTransformData>
    {
        [Inject]
        ISceneReplayService replayService;

        public override void InitPlayer()
        {
        }

        public override void LoadDefaultData(BinaryReader reader)
        {
        }

        public override void Play(int index)
        {
            var data = RecordData.Get(index);

            // A NaN component skips the whole position for this frame; the transform keeps its
            // last valid position.
            if (!float.IsNaN(data.Position.x) && !float.IsNaN(data.Position.y) & !float.IsNaN(data.Position.z))
                transform.position = data.Position;
            
            // The rotation is applied as euler angles in world space.
            if (!float.IsNaN(data.Rotation.x) && !float.IsNaN(data.Rotation.y) & !float.IsNaN(data.Rotation.z))
                transform.eulerAngles = data.Rotation;
        }
    }
}
