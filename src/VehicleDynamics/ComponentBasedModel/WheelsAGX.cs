/*
 * Inspector-serialized description of a vehicle's wheels, grouped by axle. Each wheel references
 * its AGX rigid body and its rotation and optional steering constraints. BasicWheelsAGX flattens
 * this structure into per-wheel states.
 */
using AGXUnity;
using System.Collections.Generic;
using UnityEngine;

namespace VehicleDynamics.ComponentBasedModel
{
    public class WheelsAGX : BaseVehicleComponent
    {
        /// <summary>
        /// Axle order, and wheel order within an axle, decide the flattened wheel index used by
        /// BasicWheelsAGX.
        /// </summary>
        public List<AxleAGX> Axles;

        [System.Serializable]
        public class WheelAGXComponents
        {
            [SerializeField] private Constraint _angularConstraint;
            [SerializeField] private Constraint _steerConstraint;
            [SerializeField] private RigidBody _wheelRigidbody;
            public RigidBody WheelRigidbody => _wheelRigidbody;
            public Constraint AngularConstraint => _angularConstraint; 
            public Constraint SteerConstraint => _steerConstraint; 
            /// <summary>
            /// A wheel counts as steerable exactly when a steering constraint is assigned.
            /// </summary>
            public bool Steerable => _steerConstraint != null;
        }
        [System.Serializable]
        public class AxleAGX
        {
            public List<WheelAGXComponents> Wheels;
        }
    }
}
