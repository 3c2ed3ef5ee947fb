/*
 * Animates a motorcycle's suspension from wheel physics. Each OnUpdate scrubs the animator states
 * recorded at init on layers 1 and 2 to the front and rear wheel compression. While a suspension
 * failure has the animator disabled, it holds the absorber at a fixed offset instead. The
 * breakdown handlers switch the animator on and off, and Dispose removes them.
 */
using TellaDor.Vehicles;
using UnityEngine;
using VehicleDynamics;
using VehicleDynamics.Breakdown;

namespace TellaDor.Avatar
{
    public class AnimationSuspensionHandler : BaseUserVehicleBehaviour
    {
        private IWheels wheels;
        private Animator animator;
        private int runningFrontStateHash;
        private int runningRearStateHash;
        private int frontWheelIndex;
        private int rearWheelIndex;
        private AnimationSuspensionDescriptor animationSuspensionDescriptor;
        private MotorbikeWheelDescriptor wheelDescriptor;
        private IBreakdownController breakdownController;
        private Transform absorber;

        public Transform Body => animationSuspensionDescriptor.bodyTransform;

        public override void InitWithDependencies(IContainer container)
        {
            wheels = container.GetVehicleComponent<IWheels>();
            animationSuspensionDescriptor = container.GetVehicleComponent<AnimationSuspensionDescriptor>();
            var descriptor = container.GetVehicleComponent<MotorbikeWheelDescriptor>();

            breakdownController = container.GetVehicleComponent<IBreakdownController>();
            breakdownController.OnBrokendown += HandleOnVehicleBreakdown;
            breakdownController.OnRepaired += HandleOnRepaired;

            animator = animationSuspensionDescriptor.animator;
            wheelDescriptor = descriptor;
            // The states playing at init are the ones scrubbed later, so the animator must already
            // be in them when this runs.
            runningFrontStateHash = animator.GetCurrentAnimatorStateInfo(1).shortNameHash;
            runningRearStateHash = animator.GetCurrentAnimatorStateInfo(2).shortNameHash;
            frontWheelIndex = wheels.GetWheelIndex(0, WheelPosition.Default);
            rearWheelIndex = wheels.GetWheelIndex(1, WheelPosition.Default);

            // The absorber is the grandparent of the front axle's wheel transform.
            var wheelTransform = wheelDescriptor.axles[0].uniqueWheel.wheel;
            absorber = wheelTransform.parent.parent;
        }

        private void HandleOnRepaired(Breakdown breakdown)
        {
            if (breakdown is SuspensionFailure)
            {
                animator.enabled = true;
            }
        }

        /// <summary>
        /// Only SuspensionFailure affects the animator here and in HandleOnRepaired. Turning it off
        /// switches OnUpdate to its offset branch.
        /// </summary>
        private void HandleOnVehicleBreakdown(Breakdown breakdown)
        {
            if (breakdown is SuspensionFailure)
            {
                animator.enabled = false;
            }
        }

        public override void OnUpdate()
        {
            var frontWheel = wheels.WheelStates()[frontWheelIndex];
            var rearWheel = wheels.WheelStates()[rearWheelIndex];

            var isAnimatorAlive = animator.enabled;

            if (isAnimatorAlive)
            {
                // The third argument is normalized time, so a compression of 0.5 shows the middle
                // of the clip. OverrideBehaviour swaps in the descriptor's fixed values for both
                // layers.
                animator.Play(runningFrontStateHash, 1,
                    animationSuspensionDescriptor.OverrideBehaviour
                        ? animationSuspensionDescriptor.OverrideFrontSuspension
                        : frontWheel.suspensionCompression);
                animator.Play(runningRearStateHash, 2,
                    animationSuspensionDescriptor.OverrideBehaviour
                        ? animationSuspensionDescriptor.OverrideRearSuspension
                        : rearWheel.suspensionCompression);

                return;
            }

            // Reapplied every frame while the animator is off, so the absorber stays displaced by
            // the negated offset until a repair.
            absorber.localPosition = -animationSuspensionDescriptor.SuspensionFailureOffset;
        }

        public override void Dispose()
        {
            breakdownController.OnBrokendown -= HandleOnVehicleBreakdown;
            breakdownController.OnRepaired -= HandleOnRepaired;
        }
    }
}
