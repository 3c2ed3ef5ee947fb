/*
 * Replays which vehicle an object hangs from. Play reads the recorded replay instance id for the
 * frame. On a change, it either detaches the object (id 0) or parents it to the replay object with
 * that id, placed at the parent's origin.
 */
using System.IO;
using TellaDor.Services.Replay.DataTypes;
using UnityEngine;
using Zenject;

namespace TellaDor.Services.Replay
{
    public class ReplayAttachToGraphicVehiclePlayer : ReplayBasePlayer<ReplayIntData>
    {
        [Inject]
        private ISceneReplayService replayService;

        /// <summary>
        /// The last id applied. It starts at 0, so a first frame with id 0 changes nothing.
        /// </summary>
        private int attachedVehicleId;

        public override void InitPlayer()
        {
        }

        public override void LoadDefaultData(BinaryReader reader)
        {
        }

        public override void Play(int index)
        {
            int vehicleId = RecordData.Get(index).Value;
            // Skipped when the id is unchanged, so the transform is not reset to the parent's
            // origin every frame.
            if (vehicleId == attachedVehicleId)
                return;

            attachedVehicleId = vehicleId;
            if (vehicleId == 0)
            {
                // Id 0 means no vehicle, so the object is moved to the scene root.
                transform.parent = null;
                return;
            }

            transform.parent = replayService.GetReplayObjectById(vehicleId).transform;
            // Snaps the object to the parent's origin, because no local offset is recorded.
            transform.localPosition = Vector3.zero;
            transform.localRotation = Quaternion.identity;
        }
    }
}
