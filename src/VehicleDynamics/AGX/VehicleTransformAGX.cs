/*
 * Exposes position, orientation and local-to-world point conversion of a vehicle's base Unity
 * Transform, which is given at construction and can be replaced with SetBaseTransform.
 */
using UnityEngine;
using VehicleDynamics.ComponentBasedModel;

namespace VehicleDynamics.AGX
{
    public class VehicleTransformAGX : BaseVehicleComponent, IVehicleTransform
    {
        private Transform _baseTransform;
        
        public VehicleTransformAGX(Transform algoryxPhysicsRigidbody)
        {
            _baseTransform = algoryxPhysicsRigidbody;
        }
        
        public void SetBaseTransform(Transform t){
            _baseTransform = t;
        }
        
        public Vector3 Position => _baseTransform.position;
        public Vector3 Forward {
            get {
                // Only Forward guards a missing transform; Unity's bool test also treats a
                // destroyed object as missing, and this case logs a warning and returns the zero
                // vector.
                if(_baseTransform){
                    return _baseTransform.forward;
                }
                else{
                    Debug.LogWarning("Trying to get the Forward of a VehicleTransformAGX that does not exist");
                    return Vector3.zero;
                }
            }
        }
        public Vector3 Up => _baseTransform.up;
        public Quaternion Rotation => _baseTransform.rotation;
        public Transform Transform => _baseTransform;

        public Vector3 LocalToWorld(Vector3 local)
        {
            return _baseTransform.TransformPoint(local);
        }
    }
}
