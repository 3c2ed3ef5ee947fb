/*
 * Records vehicle door transforms, found under each door descriptor's animator by the partial name
 * "Door_0". It writes the door count once, then a full sample of every door whenever any of them
 * moves. The collection order follows doorsDescritors, the same order the player uses to apply
 * samples by index.
 */
using System.Collections.Generic;
using System.Linq;
using TellaDor.Services.Replay.DataTypes;
using UnityEngine;

namespace TellaDor.Services.Replay
{
    public class ReplayUserVehicleDoorRecorder : ReplayBaseRecorder
    {
        public override RecorderID ID => RecorderID.USERVEHICLE_DOOR;

        private ReplayMultipleTransformData data;
        private List<Transform> Doors = new List<Transform>();
        private ReplayMultipleTransformData lastCompared;

        protected override void Init()
        {
            // Flattens the matches of all descriptors in order, mirroring the nested loops in
            // ReplayUserVehicleDoorPlayer.InitPlayer.
            foreach (Transform transform in GetComponent<DoorsHandler>().doorsDescritors.SelectMany(
                door => TransformUtils.FindAllChildsByPartialName(door.animator.transform, "Door_0")))
            {
                Doors.Add(transform);
            }

            data = new ReplayMultipleTransformData(Doors);
            lastCompared = new ReplayMultipleTransformData(Doors);
        }

        protected override void WriteDefaultData()
        {
            // Writes the count as a short, which the player reads with ReadInt16.
            Writer.Write((short)Doors.Count);
        }

        protected override void DoRecord()
        {
            data = new ReplayMultipleTransformData(Doors);
            data.Write(Writer);
        }

        protected override bool HasToRecord()
        {
            return ReplayUtils.AnyHasMoved(Doors);
        }

        public override bool ShouldAddRecorder()
        {
            return ObjectUtil.IsNotNull(GetComponent<DoorsHandler>());
        }

        public override void DefaultConfiguration()
        {
            // Sets a rate of 8 and a 1000 KB reservation.
            Rate = 8;
            MemoryReservationInKiloBytes = 1000;
        }
    }
}
