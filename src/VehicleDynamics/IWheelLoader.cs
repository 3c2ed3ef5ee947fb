using UnityEngine;

namespace VehicleDynamics
{
    /// <summary>
    /// The controls of a wheel loader: boom and bucket.
    /// </summary>
    public interface IWheelLoader
    {
        float BoomPosition { get; }
        float BucketPosition { get; }
        bool ArmEnabled { get; set; }
        Quaternion BoomLocalRotation { get; }
        bool BucketEnabled { get; set; }
        Quaternion BucketLocalRotation { get; }
        void SetBoomInput(float input);
        void SetBucketInput(float input);
    }
}
