using UnityEngine;

namespace TellaDor.Services.Passengers
{
    /// <summary>
    /// Drives the Animator of a passenger: its pose in its place, the parameters that the passenger FSMs set, the state
    /// that the replay records and plays back, the handicapped (wheelchair) pose.
    /// </summary>
    [RequireComponent(typeof(Animator))]
    public class PassengerAnimationController : MonoBehaviour
    {
        /// <summary>
        /// Parameters of the passenger's animator controller (the parameter has the value's name).
        /// </summary>
        public enum PassengerParameter
        {
            AscendingStairs
        }

        private const string HandicappedParameter = "Handicapped";
        private const string GrabParameter = "Grab";

        private Animator _animator;

        private Animator PassengerAnimator
        {
            get
            {
                if (ObjectUtil.IsNull(_animator))
                {
                    _animator = GetComponent<Animator>();
                }
                return _animator;
            }
        }

        public void SetBool(PassengerParameter parameter, bool value)
        {
            PassengerAnimator.SetBool(parameter.ToString(), value);
        }

        public void SetFloat(PassengerParameter parameter, float value)
        {
            PassengerAnimator.SetFloat(parameter.ToString(), value);
        }

        /// <summary>
        /// Puts the passenger in the pose (the animator has a bool parameter per pose, named after it).
        /// </summary>
        public void Set(Pose pose)
        {
            foreach (Pose value in System.Enum.GetValues(typeof(Pose)))
            {
                PassengerAnimator.SetBool(value.ToString(), value == pose);
            }
        }

        /// <summary>
        /// A standing passenger grabs the handrail.
        /// </summary>
        public void Grab()
        {
            PassengerAnimator.SetBool(GrabParameter, true);
        }

        public void SetHandicapped()
        {
            PassengerAnimator.SetBool(HandicappedParameter, true);
        }

        public void SetEnable(bool enable)
        {
            PassengerAnimator.enabled = enable;
        }

        /// <summary>
        /// Full path hash of the state that the base layer plays.
        /// </summary>
        public int GetFullHash()
        {
            return PassengerAnimator.GetCurrentAnimatorStateInfo(0).fullPathHash;
        }

        public void PlayInFixedTime(int fullPathHash, float fixedTime)
        {
            PassengerAnimator.PlayInFixedTime(fullPathHash, 0, fixedTime);
        }
    }
}
