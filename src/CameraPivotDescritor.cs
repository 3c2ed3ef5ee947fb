/*
 * Validates a camera pivot. An assigned joint must have the required motion locks, and the pivot
 * must sit at zero local position with identity rotation. The base checks run last. Each failure
 * sets ValidateMsg and returns false.
 */
using UnityEngine;

public class CameraPivotDescritor : BaseVehicleDescriptor
{
    [NotNull]
    public ConfigurableJoint joint = null;

    public override bool ValidateDescriptor()
    {
        // The joint check is skipped when no joint is assigned.
        if (joint != null)
        {
            if (!CheckJoint()) return false;
        }
    
        if (!CheckTransform()) return false;
    
        return base.ValidateDescriptor();
    }
    
    private bool CheckJoint()
    {
        return CheckLocked();
    }

    bool CheckLocked()
    {
        // Only X and Z linear motion are checked. Rotation needs angular X and Z limited and Y
        // locked. If both fail, the rotation message overwrites the position one.
        var positionLocked = (joint.xMotion == ConfigurableJointMotion.Locked && joint.zMotion == ConfigurableJointMotion.Locked);
        var rotationLocked = (joint.angularXMotion == ConfigurableJointMotion.Limited && joint.angularYMotion == ConfigurableJointMotion.Locked && joint.angularZMotion == ConfigurableJointMotion.Limited);

        if (!positionLocked)
            ValidateMsg = "Motion Lock Error. Please check";
        if (!rotationLocked)
            ValidateMsg = "Rotation Lock Error. Please check";
        return positionLocked && rotationLocked;
    }
    
    bool CheckTransform()
    {
        if (transform.localPosition != Vector3.zero)
        {
            ValidateMsg = "Position must be (0, 0, 0)";
            return false;
        }
        if (transform.localRotation != Quaternion.identity)
        {
            ValidateMsg = "Rotation must be (0, 0, 0)";
            return false;
        }
        return true;
    }
}
