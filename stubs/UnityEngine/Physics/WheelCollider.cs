// Stand-in for UnityEngine.WheelCollider and WheelHit (Unity engine): holders of the wheel's settings and
// state; no solver turns the wheel or finds the ground. Physics' queries do not hit wheel colliders.
namespace UnityEngine
{
    public struct WheelHit
    {
        public Vector3 point { get; set; }
    }

    public class WheelCollider : Collider
    {
        public float steerAngle { get; set; }

        /// <summary>
        /// Settable here, but read-only in Unity, where the wheel's simulation reports it.
        /// </summary>
        public float rpm { get; set; }

        public float suspensionDistance { get; set; } = 0.3f;
    }
}
