/*
 * Plays back wiper animation for the vehicle found by the id stored in the recording, setting the
 * animator's speed and Animate flag only when the recorded state changes.
 */
using System.IO;
using TellaDor.Exceptions;
using TellaDor.Services.Replay.DataTypes;
using UnityEngine;
using Zenject;

namespace TellaDor.Services.Replay
{
    public class ReplayWipersPlayer : ReplayBasePlayer<ReplayAnimatorData>
    {
        [Inject]
        ISceneReplayService replayService;

        ReplayAnimatorData lastStatus = new ReplayAnimatorData();

        private Animator _animator;
        private GameObject vehicle;
        private int vehicleId;

        public override void InitPlayer()
        {
            _animator = GetComponent<VehicleWipersDescriptor>().WiperAnimator;
        }

        public override void LoadDefaultData(BinaryReader reader)
        {
            // This is the id that ReplayWipersRecorder writes in DefaultData.
            vehicleId = reader.ReadInt32();
        }

        public override void Play(int index)
        {
            // The vehicle is looked up on the first Play, and its animator replaces the one found
            // in InitPlayer.
            if(vehicle.IsNull())
            {
                vehicle = replayService.GetReplayObjectById(vehicleId);
                _animator = vehicle.GetComponent<VehicleWipersDescriptor>().WiperAnimator;
            }
            ReplayAnimatorData data = RecordData.Get(index);
            // Unchanged frames are skipped, so the animator is touched only when the state
            // changes.
            if (lastStatus.Equals(data))
                return;

            lastStatus = data;
            SetLocalAnimator(data.Velocity, data.IsPlaying);
        }

        void SetLocalAnimator(float speed, bool isPlaying)
        {
            _animator.speed = speed;
            _animator.SetBool("Animate", isPlaying);
        }

        protected override void DoDestroy()
        {
        }
    }
}
