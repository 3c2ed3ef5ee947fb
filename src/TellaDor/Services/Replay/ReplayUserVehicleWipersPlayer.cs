/*
 * Replays the wiper animation by setting an Animator's speed and its Animate bool. The header
 * holds only the vehicle id. On the first Play, the replay object with that id is looked up, and
 * its Animator replaces the one found in InitPlayer. Entries equal to the last applied one are
 * skipped.
 */
using TellaDor.Services.Replay.DataTypes;
using System.IO;
using UnityEngine;
using Zenject;

namespace TellaDor.Services.Replay
{
    public class ReplayUserVehicleWipersPlayer : ReplayBasePlayer<ReplayAnimatorData>
    {
        [Inject]
        private ISceneReplayService replayService;

        private Animator _animator;
        private GameObject vehicle;
        private int vehicleId;

        /// <summary>
        /// Starts as a default entry, so the first Play applies unless the recorded entry equals
        /// that default.
        /// </summary>
        private ReplayAnimatorData lastStatus = new ReplayAnimatorData();

        public override void InitPlayer()
        {
            _animator = GetComponent<Animator>();
        }

        public override void LoadDefaultData(BinaryReader reader)
        {
            vehicleId = reader.ReadInt32();
        }

        public override void Play(int index)
        {
            // The lookup happens lazily on the first Play, after the header has supplied
            // vehicleId.
            if (ObjectUtil.IsNull(vehicle))
            {
                vehicle = replayService.GetReplayObjectById(vehicleId);
                _animator = vehicle.GetComponent<Animator>();
            }

            ReplayAnimatorData result = RecordData.Get(index);

            // Avoids resetting the Animator on frames whose recorded state has not changed.
            if (lastStatus.Equals(result))
            {
                return;
            }

            lastStatus = result;
            SetLocalAnimator(result.Velocity, result.IsPlaying);
        }

        private void SetLocalAnimator(float speed, bool isPlaying)
        {
            _animator.speed = speed;
            _animator.SetBool("Animate", isPlaying);
        }

        protected override void DoDestroy()
        {
        }
    }
}
