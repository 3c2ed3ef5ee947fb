/*
 * Holds this object at its start local position, except when the rear transform's world height is
 * within the dead zone of that start height; then it takes only the rear's world Y.
 */
using UnityEngine;

public partial class BladeOrientationHelper : MonoBehaviour
{
    [SerializeField]
    private Transform rearTransform;
    [SerializeField]
    private float deadZone;
    private Vector3 startPos;
    void Start()
    {
        startPos = transform.localPosition;
    }
    void Update()
    {

        if (Mathf.Abs(rearTransform.position.y - transform.parent.transform.TransformPoint(startPos).y) < deadZone)
        {
            transform.position = new Vector3(transform.position.x, rearTransform.position.y, transform.position.z);
        }
        else
        {
            transform.localPosition = startPos;
        }
    }
}
