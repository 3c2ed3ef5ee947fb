/*
 * Replays snowplow blade poses. InitPlayer collects the blade transforms from the left-rotate,
 * right-rotate and lift containers, in that order, and each played index copies the recorded world
 * positions and Euler angles onto them by list position. LoadData reads the short blade count
 * first, then index-tagged entries of that size until it reads an index of -1, and then closes the
 * timeline at lastIndex.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using TellaDor.Services.Replay.DataTypes;

namespace TellaDor.Services.Replay
{
    public class ReplaySnowplowBladesPlayer : ReplayBasePlayer<ReplayMultipleTransformData>
    {
        private int length;
        private ReplayMultipleTransformData current;
        private ReplayMultipleTransformData next;

        /// <summary>
        /// The order is left-rotate, then right-rotate, then lift, the same order the recorder
        /// uses, because entries are matched to blades by position only.
        /// </summary>
        List<Transform> bladeComponents = new List<Transform>();

        public override void InitPlayer()
        { 
            // fill bladeComponents
            foreach (SnowPlowDescriptor.AnimComponent animC in GetComponent<SnowPlowDescriptor>().snowplowContainer.RotateLeftBladeContainer)
            {
                bladeComponents.Add(animC.Component.transform);
            }
            foreach (SnowPlowDescriptor.AnimComponent animC in GetComponent<SnowPlowDescriptor>().snowplowContainer.RotateRightBladeContainer)
            {
                bladeComponents.Add(animC.Component.transform);
            }
            foreach (SnowPlowDescriptor.AnimComponent animC in GetComponent<SnowPlowDescriptor>().snowplowContainer.LiftBladeContainer)
            {
                bladeComponents.Add(animC.Component.transform);
            }
        }

        public override void LoadDefaultData(BinaryReader reader)
        {
            length = reader.ReadInt16();
        }

        public override void LoadData(BinaryReader reader, int lastIndex)
        {
            LoadDefaultData(reader);
            // An index of -1 ends the stream. For example, 0, entry, 6, entry, -1 loads two
            // entries, at indices 0 and 6.
            for (int index = reader.ReadInt32(); index != -1; index = reader.ReadInt32())
            {
                ReplayMultipleTransformData data = new ReplayMultipleTransformData(length);
                data.Read(reader);
                RecordData.Add(index, data);
            }
            RecordData.FinishTimeline(lastIndex);
        }

        protected override void DoDestroy()
        {
            bladeComponents.Clear();
            bladeComponents = null;
        }

        public override void Play(int index)
        {
            var data = RecordData.Get(index);
            // The loop runs to the recorded count, so bladeComponents must hold at least length
            // transforms.
            for (int i = 0; i < length; i++)
            {
                bladeComponents[i].position = data.Transforms[i].Position;
                bladeComponents[i].eulerAngles = data.Transforms[i].Rotation;
            }
        }
    }
}
