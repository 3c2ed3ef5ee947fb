/*
 * Connects the pivot's configurable joint to the parent VPPIntegration's cameraTarget when that is
 * set, otherwise to the vehicle's cached rigidbody.
 */
using UnityEngine;

public class CameraPivotHandler : MonoBehaviour
{
    private CameraPivotDescritor cameraPivotDescritor;
    
    void Awake()
    {
        cameraPivotDescritor = GetComponent<CameraPivotDescritor>();
    }
    
    /// <summary>
    /// Runs in Start so that Awake has already cached the descriptor whose joint is rewired.
    /// </summary>
    void Start()
    {
        ResolveRigibdobyAtJoint();
    }

    public void ResolveRigibdobyAtJoint()
    {
        VPPIntegration vpp = GetComponentInParent<VPPIntegration>();

        if (vpp.cameraTarget != null)
        {
            cameraPivotDescritor.joint.connectedBody = vpp.cameraTarget;
        }
        else
        {
            Rigidbody rb = vpp.vehicle.cachedRigidbody;
            cameraPivotDescritor.joint.connectedBody = rb;
        }
    }
}
