/*
 * Drives a forklift's mast and mast-hydraulics animations from the lifter's lift and tilt values.
 * Both animators are frozen at speed 0 during initialization. Every update then plays their
 * captured state at a normalized time taken from the lifter, so the animation serves as a pose
 * lookup instead of running on its own.
 */
using UnityEngine;
using VehicleDynamics;

namespace TellaDor.Vehicles
{
    public class LifterVehicleBehaviour : BaseUserVehicleBehaviour
    {
        private ILifter _lifter;

        private Animator _animatorMast;
        private Animator _animatorMastHydraulic;

        private int _runningMastStateHash;
        private int _runningMastHydraulicStateHash;

        // Max downward angle of the truck upward arms
        public float MinAngle = -11f;

        // Max upward angle of the truck upward arms
        public float MaxAnge = 6f;

        private AGXForkliftDescriptor _forkLiftDescriptor;

        public override void InitWithDependencies(IContainer container)
        {
            _lifter = container.GetVehicleComponent<ILifter>();
            _forkLiftDescriptor = container.GetVehicleComponent<AGXForkliftDescriptor>();

            _animatorMast = _forkLiftDescriptor.MastAnimatorController;
            _animatorMastHydraulic = _forkLiftDescriptor.MastHydraulicsAnimatorController;

            // The state the animator is in at initialization is stored by hash and reused for
            // every later Play call.
            _runningMastStateHash = _animatorMast.GetCurrentAnimatorStateInfo(0).shortNameHash;
            _animatorMast.speed = 0.0f; // stop by default
            _animatorMast.Play(_runningMastStateHash, 0, 0);

            _runningMastHydraulicStateHash = _animatorMastHydraulic.GetCurrentAnimatorStateInfo(0).shortNameHash;
            _animatorMastHydraulic.speed = 0.0f; // stop by default
        }

        public override void OnUpdate()
        {
            _animatorMast.Play(_runningMastStateHash, 0, _lifter.NormalizedLiftValue);
            // Tilt is passed with MinAngle and MaxAnge as its source range and 0..1 as its target
            // range to give the normalized time.
            _animatorMastHydraulic.Play(_runningMastHydraulicStateHash, 0, MathUtils.Scale(_lifter.TiltValue, MinAngle, MaxAnge, 0.0f, 1.0f));
        }
    }
}
