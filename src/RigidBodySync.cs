/*
 * Removes the Rigidbody from crossing objects on every non-owning client, so physics stays with
 * the owner. The request repeats each update, and later calls find nothing to remove.
 */
using UnityEngine;
using UnityEngine.Networking;

public class RigidBodySync : NetAuthorityBehaviour 
{
    protected override void NetUpdate()
    {
        CmdSwitchOff ();
    }

    [Command]
    void CmdSwitchOff()
    {
        RpcSwitchOff ();
    }

    [ClientRpc]
    void RpcSwitchOff()
    {
        if(hasAuthority)
            return;

        Rigidbody r = GetComponent<Rigidbody>();

        if (ObjectUtil.IsNotNull (r))
            Destroy (r);
    }

    protected override bool ShouldAddBehaviour()
    {
        // The name check is case-sensitive, so "crossing" does not match.
        return ObjectUtil.IsNotNull (GetComponent<Rigidbody> ()) && name.Contains ("Crossing");
    }

    protected override void AddBehaviourToGameObject()
    {

    }

    protected override void DefaultConfiguration()
    {
        sendRate = 1;
    }
}
