using UnityEngine;

/// <summary>
/// Keeps the transform halfway between two targets: after every update it takes the rotation halfway between theirs
/// (the middle of the bellows of an articulated vehicle, between its two sections).
/// </summary>
public class InterpolatedRotationTracking : MonoBehaviour
{
    public Transform target1;
    public Transform target2;

    [Range(0f, 1f)]
    public float interpolation = 0.5f;

    private void LateUpdate()
    {
        if (target1 == null || target2 == null)
        {
            return;
        }
        transform.rotation = Quaternion.Slerp(target1.rotation, target2.rotation, interpolation);
    }
}
