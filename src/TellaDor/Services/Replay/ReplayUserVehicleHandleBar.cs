/*
 * Replays recorded handlebar rotation. InitPlayer caches the handlebar transform from
 * HandlebarDescriptor, and Play applies the Euler angles stored for the given index. No header is
 * read.
 */
using TellaDor.Services.Replay.DataTypes;
using System.IO;
using UnityEngine;
using Zenject;

namespace TellaDor.Services.Replay
{
    public class ReplayUserVehicleHandleBar : ReplayBasePlayer<ReplayTransformData>
    {
        [Inject]
        private ISceneReplayService replayService;

        private Transform handleBar;

        public override void InitPlayer()
        {
            handleBar = GetComponent<HandlebarDescriptor>().handlebar;
        }

        public override void LoadDefaultData(BinaryReader reader) { }

        public override void Play(int index)
        {
            ReplayTransformData result = RecordData.Get(index);
            // Only the world rotation is applied; any position in the data is ignored.
            handleBar.eulerAngles = result.Rotation;
        }
    }
}
