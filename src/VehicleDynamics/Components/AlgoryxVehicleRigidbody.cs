/*
 * Wraps the AGX rigid body of a vehicle chassis behind IVehicleRigidbody. The chassis transform's
 * parent acts as the assembly root. The constructor collects every rigid body and constraint under
 * that root and caches their local poses. Translate later moves the root to a new world pose and
 * re-places each native body and constraint from those cached poses. Speed and force calls go to
 * the native AGX body of the chassis, and AGX contacts reach subscribers through NotifyCollision.
 */
using System;
using AGXUnity;
using AGXUnity.Utils;
using Leap.Unity;
using UnityEngine;
using Extensions = AGXUnity.Utils.Extensions;

namespace VehicleDynamics.Components
{
    public partial class AlgoryxVehicleRigidbody : IVehicleRigidbody
    {
        private Transform _vehicleRigidbodyTransform;
        private RigidBody _vehicleRigidbody;
        public RigidBody VehicleRigidbody => _vehicleRigidbody;
        private RigidBody[] _allRigidbodies;
        public RigidBody[] AllRigidbodies => _allRigidbodies;
        private Constraint[] _allConstraint;
        /// <summary>
        /// Parent of the chassis transform; the whole assembly is moved through it in Translate.
        /// </summary>
        private Transform _fakeVehicle;

        /// <summary>
        /// The local position and rotation of a part of the vehicle, as they were on creation.
        /// </summary>
        private struct LocalTransforms
        {
            public Vector3 position;
            public Quaternion rotation;

            public LocalTransforms(Vector3 position, Quaternion rotation)
            {
                this.position = position;
                this.rotation = rotation;
            }
        }

        /// <summary>
        /// Indexed in parallel with _allRigidbodies and _allConstraint respectively; the arrays are
        /// fixed at construction.
        /// </summary>
        private LocalTransforms[] _cachedRbTransforms;
        private LocalTransforms[] _cachedConstraintsTransforms;

        /// <summary>
        /// Requires a transform with a parent and a RigidBody component. Bodies or constraints
        /// added later are not tracked.
        /// </summary>
        public AlgoryxVehicleRigidbody (Transform vehicleRigidbodyTransform)
        {
            _vehicleRigidbodyTransform = vehicleRigidbodyTransform;
            _fakeVehicle = vehicleRigidbodyTransform.parent;
            _vehicleRigidbody = vehicleRigidbodyTransform.GetComponent<RigidBody>();
            // GetComponentsInChildren includes the root and all descendants, so the chassis body
            // itself is in this list.
            _allRigidbodies = _fakeVehicle.GetComponentsInChildren<RigidBody>();
            _allConstraint = _fakeVehicle.GetComponentsInChildren<Constraint>();
            _cachedRbTransforms = new LocalTransforms [_allRigidbodies.Length];
            _cachedConstraintsTransforms = new LocalTransforms[_allConstraint.Length];

            for (int i = 0; i < _allRigidbodies.Length; i++)
            {
                // Poses are read relative to each object's own parent, at construction time.
                _cachedRbTransforms[i] = new LocalTransforms(_allRigidbodies[i].transform.localPosition, _allRigidbodies[i].transform.localRotation);
            }
            
            for (int i = 0; i < _allConstraint.Length; i++)
            {
                _cachedConstraintsTransforms[i] = new LocalTransforms(_allConstraint[i].transform.localPosition, _allConstraint[i].transform.localRotation);
            }
        }

        public float Mass => _vehicleRigidbody.MassProperties.Mass.Value;
        public Quaternion InertiaTensorRotation { get; }
        public Vector3 IntertiaTensor { get; }

        public float SpeedInMeterPerSecond()
        {
            if (_vehicleRigidbody != null)
            {
                // Magnitude of the native velocity vector, so direction is discarded. Vertical
                // motion also counts toward speed.
                return (float)_vehicleRigidbody.Native.getVelocity().length();
            }
            else
            {
                Debug.LogWarning("Trying to access an AlgoryxVehicleRigidbody that does not exist anymore");
                // Reached after the Unity object is destroyed, since its null check then succeeds.
                // Callers get 0 plus a warning rather than an exception.
                return 0;
            }

        }

        public float SpeedInKilometersPerHour()
        {
            // Rounded to the nearest whole km/h, so 44.6 becomes 45.
            return Mathf.Round(SpeedInMeterPerSecond() * Utils.MeterPerSecond2KilometerPerHour);
        }

        public void AddRelativeForce(Vector3 forceVector)
        {
            // The force is given in chassis-local axes and rotated to world space by the chassis's
            // current rotation. ToHandedVec3 then converts it to AGX coordinates before it is
            // added to the native body.
            _vehicleRigidbody.Native.addForce(_vehicleRigidbodyTransform.TransformDirection(forceVector).ToHandedVec3());
        }

        public void AddChildAndResetItsLocalPositionAndRotation(Transform other)
        {
            TransformUtils.AddChildAndResetItsLocalPositionAndRotation(_vehicleRigidbodyTransform, other);
        }

        public void Translate(Vector3 pos, Quaternion rot)
        {
            #region Fake

            // The root must be moved first, because the loop below computes world poses from its
            // new position and rotation.
            _fakeVehicle.position = pos;
            _fakeVehicle.rotation = rot;
            
            for (int i = 0; i < _allRigidbodies.Length; i++)
            {
                // Set on the native AGX body directly, so the simulation state jumps without
                // stepping. Velocities are left as they were.
                _allRigidbodies[i].Native.setPosition(_fakeVehicle.TransformPoint(_cachedRbTransforms[i].position).ToHandedVec3());
                _allRigidbodies[i].Native.setRotation((TransformUtil.TransformRotation(_fakeVehicle,_cachedRbTransforms[i].rotation)).ToHandedQuat());
            }
            for (int i = 0; i < _allConstraint.Length; i++)
            {
                // Constraints are restored through their Unity transforms rather than native
                // calls.
                _allConstraint[i].transform.localPosition = _cachedConstraintsTransforms[i].position;
                _allConstraint[i].transform.localRotation = _cachedConstraintsTransforms[i].rotation;
            }
            
            #endregion
        }

        public event Action<CollisionData> OnVehicleCollision;

        public event Action<Collider> OnVehicleRawCollision;

        public event Action<Collider> OnVehicleTrigger;

        public event Action<agxCollide.GeometryContact, Tags[]> OnAlgoryxCollision;
        public void NotifyCollision(agxCollide.GeometryContact geometryContact, Tags[] tags)
        {
            // Does nothing when no handler is subscribed.
            OnAlgoryxCollision?.Invoke(geometryContact, tags);
        }
    }
}
