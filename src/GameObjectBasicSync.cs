/*
 * Acts as a one-shot configurator: DefaultConfiguration makes the object's NetworkIdentity visible
 * to clients and owned by the local player, then removes this component so only the identity
 * settings remain.
 */
using duCK.Networking;
using UnityEngine;
using UnityEngine.Networking;

public class GameObjectBasicSync : NetAuthorityBehaviour
{
    protected override bool ShouldAddBehaviour()
    {
        return true;
    }

    protected override void AddBehaviourToGameObject()
    {
    }

    protected override void DefaultConfiguration()
    {
        IdentityDefaultConfiguration();
        DestroyImmediate(this, true);
    }

    private void IdentityDefaultConfiguration()
    {
        NetworkIdentity _networkIdentity = GetComponent<NetworkIdentity>();
        _networkIdentity.serverOnly = false;
        _networkIdentity.localPlayerAuthority = true;
    }
}
