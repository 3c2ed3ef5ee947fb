// Stand-in for Vehicle Physics Pro's wheel and ground types (VehiclePhysics): VPWheelCollider, TireFriction,
// GroundMaterial (with TireMarksRenderer and TireParticleEmitter), GroundMaterialHit and VPGroundMaterialManager.
// Holders of what the code and the host set; no solver.
using System;
using UnityEngine;

namespace VehiclePhysics
{
    public class VPWheelCollider : MonoBehaviour
    {
        public Transform wheelTransform;
        public float radius = 0.4f;
        public float mass = 20.0f;
        public float springRate = 40000.0f;
        public float damperRate = 3000.0f;

        // A hidden wheel takes no part in the visuals.
        public bool hidden;

        // Set by the host (no solver): the wheel's turned angle (rad), spin (rad/s) and steer angle (degrees).
        public float angularPosition { get; set; }

        public float angularVelocity { get; set; }

        public float steerAngle { get; set; }
    }

    [Serializable]
    public class TireFriction
    {
        public enum Model
        {
            Flat
        }

        [Serializable]
        public class Settings
        {
            public float adherentFriction = 1.0f;
            public Vector2 peak = new Vector2(1.5f, 1.0f);
        }

        public Model model = Model.Flat;
        public Settings settings = new Settings();
    }

    [Serializable]
    public class GroundMaterial
    {
        public enum SurfaceType
        {
            Hard
        }

        public PhysicMaterial physicMaterial;
        public float grip = 1.0f;
        public float drag;
        public TireMarksRenderer marksRenderer;
        public TireParticleEmitter particleEmitter;
        public SurfaceType surfaceType = SurfaceType.Hard;

        // Whatever the code attaches to the material.
        [NonSerialized]
        public object customData;
    }

    public class TireMarksRenderer : MonoBehaviour
    {
    }

    public class TireParticleEmitter : MonoBehaviour
    {
    }

    public struct GroundMaterialHit
    {
        public PhysicMaterial physicMaterial;
    }

    public class VPGroundMaterialManager : MonoBehaviour
    {
        public GroundMaterial[] groundMaterials = new GroundMaterial[0];

        // The ground material of the hit's physic material (null when none has it).
        public GroundMaterial GetGroundMaterial(VehicleBase vehicle, GroundMaterialHit hit)
        {
            return Array.Find(groundMaterials, m => m != null && m.physicMaterial == hit.physicMaterial);
        }
    }
}
