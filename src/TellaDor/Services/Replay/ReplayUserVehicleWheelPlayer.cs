/*
 * Replays world positions and rotations of the vehicle's wheel transforms. InitPlayer collects the
 * wheels from WheelsDescriptor in the order GetAllTransformWheels returns them. LoadData reads an
 * Int16 count, then time-slot entries until -1. Play writes each recorded transform back by its
 * position in that list.
 */
using TellaDor.Services.Replay.DataTypes;
using System.IO;
using UnityEngine;
using Zenject;

namespace TellaDor.Services.Replay
{
    public class ReplayUserVehicleWheelPlayer : ReplayBasePlayer<ReplayMultipleTransformData>
    {
        [Inject]
        private ISceneReplayService replayService;

        private int length;
        /// <summary>
        /// Wheel transforms in descriptor order. Index i here must be the same wheel as index i
        /// when recorded.
        /// </summary>
        private System.Collections.Generic.List<Transform> axles = new System.Collections.Generic.List<Transform>();

        public override void InitPlayer()
        {
            var allWheels = GetComponent<WheelsDescriptor>().GetAllTransformWheels();

            foreach (Transform wheel in allWheels)
            {
                axles.Add(wheel);
            }
        }

        public override void LoadDefaultData(BinaryReader reader)
        {
            // Wheel count written by the wheel recorder, used as the length of every entry.
            length = reader.ReadInt16();
        }

        public override void LoadData(BinaryReader reader, int lastIndex)
        {
            LoadDefaultData(reader);

            for (int timeSlot = reader.ReadInt32(); timeSlot != -1; timeSlot = reader.ReadInt32())
            {
                ReplayMultipleTransformData data = new ReplayMultipleTransformData(length);
                data.Read(reader);
                RecordData.Add(timeSlot, data);
            }

            RecordData.FinishTimeline(lastIndex);
        }

        public override void Play(int index)
        {
            ReplayMultipleTransformData result = RecordData.Get(index);

            for (int i = 0; i < length; i++)
            {
                // Sets world position and Euler angles by index. Play requires at least length
                // wheels in the list.
                axles[i].position = result.Transforms[i].Position;
                axles[i].eulerAngles = result.Transforms[i].Rotation;
            }
        }

        protected override void DoDestroy()
        {
            // The list is cleared and dropped on destroy, so Play cannot run after this.
            axles.Clear();
            axles = null;
        }
    }
}
