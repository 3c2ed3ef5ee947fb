/*
 * Replays the recorded camera pivot: InitPlayer finds the transform of the CameraPivotDescritor
 * child, and each Play copies that frame's stored world position and Euler angles onto it.
 */
using System.IO;
using TellaDor.Services.Replay.DataTypes;
using UnityEngine;

namespace TellaDor.Services.Replay
{
    public class ReplayCameraPivotPlayer : ReplayBasePlayer<ReplayTransformData>
    {
        private Transform pivot;

        public override void InitPlayer()
        {
            pivot = GetComponentInChildren<CameraPivotDescritor>().transform;
        }

        public override void LoadDefaultData(BinaryReader reader)
        {
        }

        /// <summary>
        /// InitPlayer must have run first, or pivot is still null here.
        /// </summary>
        public override void Play(int index)
        {
            ReplayTransformData data = RecordData.Get(index);
            pivot.position = data.Position;
            pivot.eulerAngles = data.Rotation;
        }

        protected override void DoDestroy()
        {
            pivot = null;
        }
    }
}
