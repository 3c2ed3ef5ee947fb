/*
 * Sets up the reach stacker's visuals from a spreader and a forklift descriptor. It records the
 * mast state, the fork's starting height and its offset in the spreader's local space, then
 * disables the animator. Both update methods are empty, so nothing moves after construction.
 */
using TellaDor.Vehicles;
using UnityEngine;
using VehicleDynamics;

namespace TellaDor.Avatar
{
    /// <summary>
    /// Animation handler for the reach stacker
    /// </summary>
    public partial class ReachStackerAnimationHandler : IUserVehicleBehaviourDeprecated
    {
        private ISpreader _spreader;
        private readonly ForkliftDescriptor descriptor;
        private Animator animator;
        private int runningMastStateHash;
        private float _initialForkHeight;
        private Vector3 _forkOffset;

        public ReachStackerAnimationHandler(ISpreader spreader, ForkliftDescriptor descriptor)
        {
            this._spreader = spreader;
            this.descriptor = descriptor;
            animator = descriptor.MastAnimatorController;
            // The state is read before the animator is disabled below.
            runningMastStateHash = animator.GetCurrentAnimatorStateInfo(1).shortNameHash;
            _initialForkHeight = descriptor.Fork.position.y;

            _forkOffset = spreader.GetSpreader().InverseTransformPoint(descriptor.Fork.position);

            animator.enabled = false; // It doesn't need a specific animator (just one available).
        }

        public void OnUpdate()
        {
        }

        public void OnFixedUpdate()
        {
        }
    }
}
