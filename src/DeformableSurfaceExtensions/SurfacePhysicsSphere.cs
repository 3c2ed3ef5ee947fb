/*
 * Slows a rigidbody as it sinks into a deformable surface: each frame it samples the surface's
 * collision offset under the body and blends the velocity toward zero in proportion to that
 * offset.
 */
using UnityEngine;

namespace DeformableSurfaceExtensions {
    [RequireComponent(typeof(Rigidbody))]
    public class SurfacePhysicsSphere : MonoBehaviour {
        public DeformableSurface SourceSurface;
        [Range(0, 1)]
        public float DampenFactor = 0.5f;

        Rigidbody _rigidbody;

        void Start() {
            _rigidbody = GetComponent<Rigidbody>();
        }
        void Update() {
            if (SourceSurface == null) {
                return;
            }

            var targetLocalPoints = SourceSurface.GetCollisionOffset(GetTargetPoint());

            // An offset of 0.2 against a maximum of 0.4 with DampenFactor 0.5 gives 0.25, removing
            // a quarter of the velocity this frame.
            var dampFactor = targetLocalPoints / SourceSurface.Data.MaxOffsetValue * DampenFactor;

            _rigidbody.velocity =
                Vector3.Lerp(_rigidbody.velocity, Vector3.zero, Mathf.Clamp01(dampFactor));
        }

        public Vector3 GetTargetPoint() {
            var point = _rigidbody.position;
            point -= new Vector3(0, (transform.localScale.y) * 0.45f, 0);
            return point;
        }
    }
}
