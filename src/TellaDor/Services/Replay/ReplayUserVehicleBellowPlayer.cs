/*
 * Replays the transforms of a vehicle's bellow bones. InitPlayer collects the direct children of
 * the "root" child. LoadData reads a short bone count, then index/sample pairs until an index of
 * -1, and closes the timeline at lastIndex. Play copies the recorded world position and euler
 * rotation onto the first count bones by index. The child order must match the order used when
 * recording.
 */
using System.Collections.Generic;
using System.IO;
using TellaDor.Services.Replay.DataTypes;
using UnityEngine;
using Zenject;

namespace TellaDor.Services.Replay
{
    public class ReplayUserVehicleBellowPlayer : ReplayBasePlayer<ReplayMultipleTransformData>
    {
        [Inject]
        ISceneReplayService replayService;

        private List<Transform> bellows = new List<Transform>();
        private int length;

        private ReplayMultipleTransformData current;
        private ReplayMultipleTransformData next;

        public override void InitPlayer()
        {
            // Enumerating a Transform yields only its direct children, in sibling order.
            foreach (Transform bellow in TransformUtils.FindChildByName(transform, "root"))
                bellows.Add(bellow);
        }

        public override void LoadDefaultData(BinaryReader reader)
        {
            // Reads the short bone count that the recorder writes first, which sets the size of
            // each sample.
            length = reader.ReadInt16();
        }

        public override void LoadData(BinaryReader reader, int lastIndex)
        {
            LoadDefaultData(reader);

            // Each entry is an int frame index followed by a sample of length transforms. An index
            // of -1 ends the list.
            for (int pos = reader.ReadInt32(); pos != -1; pos = reader.ReadInt32())
            {
                var data = new ReplayMultipleTransformData(length);
                data.Read(reader);
                RecordData.Add(pos, data);
            }
            RecordData.FinishTimeline(lastIndex);
        }

        protected override void DoDestroy()
        {
            bellows.Clear();
            bellows = null;
        }

        public override void Play(int index)
        {
            var transforms = RecordData.Get(index);
            // Relies on bellows holding at least length children, because entries are matched by
            // position in the list.
            for (int i = 0; i < length; i++)
            {
                bellows[i].position = transforms.Transforms[i].Position;
                bellows[i].eulerAngles = transforms.Transforms[i].Rotation;
            }
        }
    }
}
