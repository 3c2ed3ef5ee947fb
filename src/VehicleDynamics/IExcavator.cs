/*
 * Each joint is driven by a float passed to a Set...Input method, and the resulting poses come
 * back as read-only rotations plus the sideshift's world position; Enabled is both readable and
 * writable.
 */
using UnityEngine;

namespace VehicleDynamics
{
    /// <summary>
    /// The controls of an excavator: boom, stick, bucket and turret.
    /// </summary>
    public interface IExcavator
    {
        void SetSwingInput(float input);
        void SetBoomInput(float input);
        void SetStickInput(float input);
        void SetBucketInput(float input);
        void SetSideshiftInput(float input);
        Quaternion BoomLocalRotation { get; }
        Quaternion BucketLocalRotation { get; }
        bool Enabled { get; set; }
        Quaternion SideshiftLocalRotation { get; }
        Vector3 SideshiftWorldPosition { get; }
        Quaternion StickLocalRotation { get; }
        Quaternion SwingLocalRotation { get; }
    }
}
