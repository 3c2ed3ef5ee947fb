// Stand-in for UnityEngine.Joint, FixedJoint, ConfigurableJoint and ConfigurableJointMotion (Unity engine):
// holders of the joint settings that the code sets; no solver drives them.
namespace UnityEngine
{
    public enum ConfigurableJointMotion
    {
        Locked = 0,
        Limited = 1,
        Free = 2
    }

    [RequireComponent(typeof(Rigidbody))]
    public class Joint : Component
    {
        public Rigidbody connectedBody { get; set; }

        public Vector3 connectedAnchor { get; set; }

        public bool autoConfigureConnectedAnchor { get; set; } = true;

        public float breakForce { get; set; } = float.PositiveInfinity;
    }

    public class FixedJoint : Joint
    {
    }

    public class ConfigurableJoint : Joint
    {
        public ConfigurableJointMotion xMotion { get; set; } = ConfigurableJointMotion.Free;

        public ConfigurableJointMotion zMotion { get; set; } = ConfigurableJointMotion.Free;

        public ConfigurableJointMotion angularXMotion { get; set; } = ConfigurableJointMotion.Free;

        public ConfigurableJointMotion angularYMotion { get; set; } = ConfigurableJointMotion.Free;

        public ConfigurableJointMotion angularZMotion { get; set; } = ConfigurableJointMotion.Free;

        public Vector3 targetPosition { get; set; }

        public Quaternion targetRotation { get; set; } = Quaternion.identity;
    }
}
