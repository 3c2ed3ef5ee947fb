/*
 * Measures the vehicle body's velocity and acceleration each physics step in the body's own frame.
 * It also records acceleration magnitudes when the vehicle's rigidbody reports a collision.
 * OnFixedUpdate refreshes the shared velocity and acceleration values. HandleCollision, subscribed
 * in InjectDependencies, reads the latest acceleration, appends its magnitude to a list and raises
 * OnHighAcceleration. CollisionAccelerationAverage averages that list.
 */
using VehicleDynamics.ComponentBasedModel;
using System;
using System.Collections.Generic;
using System.Linq;
using AGXUnity;
using AGXUnity.Utils;
using UnityEngine;

namespace VehicleDynamics.AGX
{
    public class AccelerometerAGX : BaseVehicleComponent, IAccelerometer, IComponent
    {
        public RigidBody rb;
        [Tooltip("Threshold in m/s^2")]
        [SerializeField]
        [Range(0, 10)]
        private float accelerationThresholdToNotify = 3;
        [SerializeField] private bool invertX;
        [SerializeField] private bool invertZ;
        [SerializeField] private bool swapXZ;

        private List<float> _accelerationValues = new List<float>();

        private Vector3 velocity;
        private Vector3 prevVelocity;
        private Vector3 acceleration;

        private float _collisionAccelerationMagnitude;
        private bool _startedCheck;

        private VehicleDynamics.Components.AlgoryxVehicleRigidbody _algoryxRigidbody;

        public Vector3 Velocity
        {
            get => velocity;
            private set => velocity = value;
        }

        public Vector3 Acceleration
        {
            get => acceleration;
            set => acceleration = value;
        }

        public float CollisionAccelerationMagnitude { get; private set; }

        /// <summary>
        /// Mean of every recorded magnitude; returns 0 while the list is empty, because Average
        /// throws on an empty sequence.
        /// </summary>
        public float CollisionAccelerationAverage
        {
            get
            {
                if (_accelerationValues.Count == 0) return 0;
                return _accelerationValues.Average();
            }
        }

        public event Action<float> OnHighAcceleration;

        public override void OnFixedUpdate()
        {
            if (rb == null)
            {
                return;
            }

            prevVelocity = velocity;
            // Native AGX vectors are converted to Unity handedness first and then rotated into the
            // body's local frame, so x, y and z are relative to the vehicle rather than the world.
            Velocity = rb.transform.InverseTransformDirection(rb.Native.getVelocity().ToHandedVector3());
            Acceleration = rb.transform.InverseTransformDirection(rb.Native.getAcceleration().ToHandedVector3());

            // Only acceleration is remapped; velocity keeps the raw local axes. Inversion runs
            // before the swap, so with invertX and swapXZ a local (1, 0, 2) becomes (2, 0, -1).
            if (invertX)
                acceleration.x = -acceleration.x;
            if (invertZ)
                acceleration.z = -acceleration.z;
            if (swapXZ)
            {
                var aux = acceleration.x;
                acceleration.x = acceleration.z;
                acceleration.z = aux;
            }
        }

        public override void Shutdown()
        {
            _accelerationValues.Clear();
            _accelerationValues = null;
        }

        private void CheckVehicleCollision()
        {
            var acc = Acceleration.magnitude;
            // The negated comparison also rejects a NaN magnitude; only values strictly above the
            // threshold are stored.
            if (!(acc > accelerationThresholdToNotify)) return;
            _accelerationValues.Add(acc);
        }

        public override void InjectDependencies(IContainer container)
        {
            // The cast requires the container's rigidbody to be an AlgoryxVehicleRigidbody; any
            // other implementation throws InvalidCastException here.
            _algoryxRigidbody =
                (VehicleDynamics.Components.AlgoryxVehicleRigidbody) container.GetVehicleComponent<IVehicleRigidbody>();

            _algoryxRigidbody.OnAlgoryxCollision += HandleCollision;
        }

        private void HandleCollision(agxCollide.GeometryContact arg1, Tags[] arg2)
        {
            // Uses the acceleration from the latest fixed update and reports it whatever its size,
            // without checking accelerationThresholdToNotify.
            var acc = Acceleration.magnitude;
            _accelerationValues.Add(acc);
            OnHighAcceleration?.Invoke(acc);
        }

        private void OnDestroy()
        {
            _algoryxRigidbody.OnAlgoryxCollision -= HandleCollision;
        }
    }
}
