using UnityEngine;

/// <summary>
/// Keeps the transform on its target: after every update it takes the target's position and rotation (the bellows,
/// platform or hitch of an articulated vehicle that follow the part in front of them).
/// </summary>
public class DirectTransformTracking : MonoBehaviour
{
    public Transform target;

    private void LateUpdate()
    {
        if (target == null)
        {
            return;
        }
        transform.SetPositionAndRotation(target.position, target.rotation);
    }
}
