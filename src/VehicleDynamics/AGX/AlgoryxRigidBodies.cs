/*
 * Gathers every AGXUnity rigid body and constraint under this object, initializes them, and leaves
 * physics switched off until EnablePhysics(true) is called.
 */
using VehicleDynamics.ComponentBasedModel;
using AGXUnity;
using UnityEngine;

namespace VehicleDynamics.AGX
{
    
	
	/// <summary>
	/// Enables or disables physics on all agxUnity rigidbodies
	/// </summary>
	public class AlgoryxRigidBodies : BaseVehicleComponent, IAlgoryxPhysicsEnabler
	{
		private AGXUnity.RigidBody[] _rigidbodies;
		private AGXUnity.Constraint[] _constraints;

		public override void Init()
		{
			_rigidbodies = GetComponentsInChildren<AGXUnity.RigidBody>();
			_constraints = GetComponentsInChildren<AGXUnity.Constraint>();
			
			for (int i = 0; i < _rigidbodies.Length; i++)
			{
				// The array keeps the initialized instance, so later Native calls reach a created
				// native body.
				_rigidbodies[i] = _rigidbodies[i].GetInitialized<AGXUnity.RigidBody>();
			}
			
			for (int i = 0; i < _constraints.Length; i++)
			{
				_constraints[i] = _constraints[i].GetInitialized<AGXUnity.Constraint>();
			}

			EnablePhysics(false);
		}

		public void EnablePhysics(bool enabled)
		{
			// Before Init the array is null, so the call does nothing.
			if (_rigidbodies == null)
			{
				return;
			}
			Debug.Log(string.Format("Physics Enabled: {0}", enabled));
			for (int i = 0; i < _rigidbodies.Length; i++)
			{
				_rigidbodies[i].Native.setEnable(enabled);
				// Zeroing linear and angular velocity on disable means bodies start from rest when
				// enabled again instead of resuming their old motion.
				if (!enabled)
				{
					_rigidbodies[i].Native.setVelocity(new agx.Vec3(0, 0, 0));
					_rigidbodies[i].Native.setAngularVelocity(new agx.Vec3(0, 0, 0));
				}

			}
		}
	}
}
