/*
 * Adapts remote physics setup for AGX vehicles: remote objects carrying AlgoryxInternalInterfaces
 * are deactivated before the base configuration, and objects holding VPPIntegration or
 * AlgoryxInternalInterfaces count as physics pieces.
 */
using UnityEngine;
using UnityEngine.Networking;
using VehicleDynamics.AGX;

public class AlgoryxNetworkPhysicsManager : NetworkPhysicsManager
{
    protected override void DoPhysicsConfiguration(GameObject remotePhysicsGo) {
        if (remotePhysicsGo.GetComponent<AlgoryxInternalInterfaces>() != null) {
            remotePhysicsGo.SetActive(false);
        }
        base.DoPhysicsConfiguration(remotePhysicsGo);
    }
    
    protected override bool IsPhysicsPiece(GameObject go) {
        return ObjectUtil.IsNotNull(go.GetComponent<VPPIntegration>()) ||
               ObjectUtil.IsNotNull(go.GetComponent<AlgoryxInternalInterfaces>());
    }
}
