/*
 * Replays vehicle door transforms. InitPlayer gathers, for each door descriptor, the children of
 * its animator whose names partly match "Door_0", then disables that animator so it can't override
 * replayed poses. LoadData reads a short door count, then index/sample pairs until -1, and closes
 * the timeline at lastIndex. Play writes each recorded world position and euler rotation to the
 * door at the same list position.
 */
using System.Collections.Generic;
using System.IO;
using TellaDor.Services.Replay.DataTypes;
using UnityEngine;
using Zenject;

namespace TellaDor.Services.Replay
{
    public class ReplayUserVehicleDoorPlayer : ReplayBasePlayer<ReplayMultipleTransformData>
    {
        [Inject]
        ISceneReplayService replayService;

        private List<Transform> Doors = new List<Transform>();
        private int length;
        
        private ReplayMultipleTransformData current;
        private ReplayMultipleTransformData next;

        public override void InitPlayer()
        {
            foreach (DoorsHandler.DoorDescriptor doorDesc in GetComponent<DoorsHandler>().doorsDescritors)
            {
                foreach(Transform transform in TransformUtils.FindAllChildsByPartialName(doorDesc.animator.transform, "Door_0"))
                    Doors.Add(transform);

                // Disabling the animator leaves the door transforms fully under Play's control.
                doorDesc.animator.enabled = false;
            }
        }

        public override void LoadDefaultData(BinaryReader reader)
        {
            // Reads the short door count written by the recorder, which sizes each sample.
            length = reader.ReadInt16();
        }

        public override void LoadData(BinaryReader reader, int lastIndex)
        {
            LoadDefaultData(reader);

            // Each entry is an int frame index followed by length transforms. An index of -1 ends
            // the list.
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
            Doors.Clear();
            Doors = null;
        }

        public override void Play(int index)
        {
            var transforms = RecordData.Get(index);
            // Matches samples to doors by index, so this list must be built in the same order the
            // recorder used.
            for (int i = 0; i < length; i++)
            {
                Doors[i].position = transforms.Transforms[i].Position;
                Doors[i].eulerAngles = transforms.Transforms[i].Rotation;
            }
        }
    }
}
