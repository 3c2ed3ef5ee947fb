/*
 * Replays a passenger's animation by starting the recorded animator state through
 * PassengerAnimationController. Each frame record carries a state hash and a time, and Play starts
 * that state unless the hash is zero. Pause and Unpause switch the controller off and on.
 */
using System.IO;
using TellaDor.Services.Passengers;
using TellaDor.Services.Registry;
using TellaDor.Services.Replay.DataTypes;
using UnityEngine;
using Zenject;

namespace TellaDor.Services.Replay
{
    public class ReplayPassengerAnimationPlayer : ReplayBasePlayer<ReplayPassengerAnimationData>
    {

        private Animator animator;
        private PassengerAnimationController animationController;

        #region Public_Methods

        public override void InitPlayer()
        {
            animator = gameObject.GetComponent<Animator>();
            // The recorder prepares its animator with the same setup call.
            AnimatorUtils.InitAnimatorWithoutWarnings(animator);
            animationController = gameObject.GetComponent<PassengerAnimationController>();
        }

        public override void LoadDefaultData(BinaryReader reader)
        {

        }

        public override void Play(int index)
        {
            ReplayPassengerAnimationData animationData = RecordData.Get(index);
            // A zero hash carries no state to play, so the passenger keeps whatever it was doing.
            if (animationData.fullPathHash == 0)
            {
                return;
            }
            // The recorder always stores a time of 0, so each recorded state plays from its start.
            animationController.PlayInFixedTime(animationData.fullPathHash, animationData.fixedTime);
        }

        public override void Pause()
        {
            animationController.SetEnable(false);
        }
        
        public override void Unpause()
        {
            animationController.SetEnable(true);
        }
        #endregion

    }
}
