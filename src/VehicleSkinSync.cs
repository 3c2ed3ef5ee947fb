/*
 * Keeps the vehicle's skin the same for all players. While a skin is set, the authority sends its
 * id on every update, and the server relays it to all clients. Each non-authority client applies
 * the id through the descriptor only when it differs from the one it last applied.
 */
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Clas that sincronis the vehicle's skin between the players.
/// </summary>
public class VehicleSkinSync : NetAuthorityBehaviour
{
    public VehicleMeshDescriptor descriptor;

    /// <summary>
    /// Last skin id applied on this client, used to skip repeated messages.
    /// </summary>
    private VehicleMeshDescriptor.Skin.Id currentSkinId;

    protected override void NetUpdate()
    {
        if (ObjectUtil.IsNotNull(descriptor.CurrentSkin))
        {
            CallCommand(nameof(CmdBroadcastSkin), descriptor.CurrentSkin.id);
        }
    }

    [Command(channel = 2)]
    void CmdBroadcastSkin(VehicleMeshDescriptor.Skin.Id skinId)
    {
        CallRpc(nameof(RpcSetSkin), skinId);
    }

    [ClientRpc(channel = 2)]
    void RpcSetSkin(VehicleMeshDescriptor.Skin.Id skinId)
    {
        // The authority ignores its echo, and an unchanged id is skipped so the skin is not
        // reapplied on every update.
        if (hasAuthority || currentSkinId == skinId)
        {
            return;
        }
        descriptor.SetSkinById(skinId);
        currentSkinId = skinId;
    }

    protected override bool ShouldAddBehaviour()
    {
        return ObjectUtil.IsNotNull(GetComponent<VehicleMeshDescriptor>());
    }

    protected override void AddBehaviourToGameObject()
    {
        descriptor = GetComponent<VehicleMeshDescriptor>();
    }

    protected override void DefaultConfiguration()
    {
        sendRate = 1;
    }
}
