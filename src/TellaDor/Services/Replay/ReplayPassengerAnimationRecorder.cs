/*
 * Records which animation state a passenger is in, writing a new record each time the state hash
 * reported by PassengerAnimationController changes. HasToRecord reads the hash into a field and
 * compares it with the last written one. DoRecord writes that hash with a time of 0, so it depends
 * on the hash captured by the HasToRecord call before it.
 */
using TellaDor.Services.Passengers;
using TellaDor.Services.Replay.DataTypes;
using UnityEngine;

namespace TellaDor.Services.Replay
{
    public class ReplayPassengerAnimationRecorder : ReplayBaseRecorder
    {
        private Animator animator;
        private PassengerAnimationController animationController;

        private ReplayPassengerAnimationData currentStatus;
        /// <summary>
        /// The hash read by the latest HasToRecord call, which DoRecord writes.
        /// </summary>
        private int hash;

        public override RecorderID ID
        {
            get
            {
                return RecorderID.PASSENGER_ANIMATION;
            }
        }

        #region Public_Methods

        protected override void Init()
        {
            GetAnimatorController();
            // Gives HasToRecord a record to compare against before anything has been written.
            currentStatus = new ReplayPassengerAnimationData();
        }

        protected override void WriteDefaultData()
        {

        }

        protected override void DoRecord()
        {
            currentStatus = new ReplayPassengerAnimationData(hash, 0);
            currentStatus.Write(Writer);
        }

        protected override bool HasToRecord()
        {
            // No samples are taken while the animator is inactive or disabled.
            if(!animator.isActiveAndEnabled)
                return false;
            hash = animationController.GetFullHash();
            return hash != currentStatus.fullPathHash;
        }

        public override bool ShouldAddRecorder()
        {
            var descriptor = gameObject.GetComponent<PassengerDescriptor>();
            // This relies on Unity's object-to-bool conversion, which is true only when the
            // component exists.
            return descriptor;
        }

        public override void DefaultConfiguration()
        {
            base.DefaultConfiguration();
            Rate = 10;
        }

        private void GetAnimatorController()
        {
            animator = gameObject.GetComponent<Animator>();
            AnimatorUtils.InitAnimatorWithoutWarnings(animator);
            animationController = gameObject.GetComponent<PassengerAnimationController>();
        }

        #endregion

    }
}
