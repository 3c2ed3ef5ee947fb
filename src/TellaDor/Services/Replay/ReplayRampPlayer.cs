/*
 * Moves a vehicle's ramp transform to its recorded rotation and position for each replay frame;
 * the ramp comes from the RampDescriptor on this object.
 */
using System.IO;
using TellaDor.Services.Registry;
using TellaDor.Services.Replay.DataTypes;
using UnityEngine;
using Zenject;

namespace TellaDor.Services.Replay
{
    public class ReplayRampPlayer : ReplayBasePlayer<ReplayTransformData>
    {

        [Inject]
        private ISceneReplayService replayService;
        private Transform ramp;

        public override void InitPlayer()
        {
            ramp = GetComponent<RampDescriptor>().ramp;
        }

        public override void LoadDefaultData(BinaryReader reader)
        {

        }

        public override void Play(int index)
        {
            ReplayTransformData playerData = RecordData.Get(index);
            // eulerAngles and position are world-space values.
            ramp.eulerAngles = playerData.Rotation;
            ramp.position = playerData.Position;
        }

    }
}
