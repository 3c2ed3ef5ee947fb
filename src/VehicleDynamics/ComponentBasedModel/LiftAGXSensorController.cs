/*
 * Accumulates running totals from the lifter and the steering component for sensor reporting.
 * Dependencies are looked up in InjectDependencies, which must run before OnUpdate. Each OnUpdate
 * adds lift travel and absolute steering change, and the getter methods expose those totals and
 * the current steering state to a bus writer.
 */
using System;
using UnityEngine;

namespace VehicleDynamics.ComponentBasedModel
{
    public class LiftAGXSensorController : BaseVehicleComponent, ILiftAGXSensorController
    {
        private ILifter _lifter;
        private ILFSteer _steer;
        private float _lifterDisplacement;
        /// <summary>
        /// Starts at 0 and is only refreshed while the lifter moves, so the first counted step is
        /// measured from the last stored value.
        /// </summary>
        private float _lastLiftValue;
        private const float MaxValue = Single.MaxValue;
        /// <summary>
        /// Whole units of steering change are kept in an integer, and the remainder is kept in
        /// _wheelEulerFraction.
        /// </summary>
        private ulong _wheelEuler;
        private float _wheelEulerFraction;

        public override void InjectDependencies(IContainer container)
        {
            _lifter = container.GetVehicleComponent<ILifter>();
            _steer = container.GetVehicleComponent<ILFSteer>();
        }
        
        /// <summary>
        /// _lifter is dereferenced without a check, so a lifter must have been injected. The steer
        /// part is skipped when no steer component was found.
        /// </summary>
        public override void OnUpdate()
        {
            if(_lifter.IsMoving)
            {
                // Adds absolute change, so travel up and down both count: 0.2 to 0.5 then back to
                // 0.3 adds 0.3 + 0.2 = 0.5.
                _lifterDisplacement += Mathf.Abs((_lifter.LiftValue - _lastLiftValue));
                _lastLiftValue = _lifter.LiftValue;
            }

            if (_steer != null && _wheelEuler <= MaxValue)
            {
                // Example: fraction 0.7 plus delta 1.6 gives 2.3, so 2 moves into _wheelEuler and
                // 0.3 stays. Large totals then keep small increments that a single float would
                // lose.
                _wheelEulerFraction += Math.Abs(_steer.DeltaAngle);
                ulong whole = (ulong)_wheelEulerFraction;
                _wheelEuler += whole;
                _wheelEulerFraction -= whole;
            }

        }
        
        public float LifterTotalDisplacement()
        {
            return _lifterDisplacement;
        }

        public float WheelTotalEuler()
        {
            // Recombines the integer and fractional parts into one float.
            return _wheelEuler + _wheelEulerFraction;
        }

        /// <summary>
        /// Requires an injected steer component. _steer is used without a null check here and in
        /// FLWheelMode.
        /// </summary>
        public float MotionWheelCurrentAngle()
        {
            return _steer.WheelAngle;
        }

        public int FLWheelMode()
        {
            return (int)_steer.WheelMode;
        }
    }
}
