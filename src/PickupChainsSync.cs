/*
 * Keeps the chains' enabled state in step on every client. Each update sends the current
 * EnabledChains value through a Command, whether or not it changed, and the server relays it to
 * all clients.
 */
using UnityEngine;
using UnityEngine.Networking;
using VehicleDynamics.ComponentBasedModel;

public class PickupChainsSync : NetAuthorityBehaviour 
{
    [SerializeField]
    Chains chains;

    bool data, currentData;

    protected override void NetStart()
    {
        data = CurrentStatus();
        currentData = data;
    }

    private bool CurrentStatus()
    {
        return chains.EnabledChains;
    }

    protected override void NetUpdate()
    {
        currentData = CurrentStatus ();

        CmdSend (currentData);
    }

    protected override bool ShouldAddBehaviour()
    {
        return ObjectUtil.IsNotNull (GetComponent<Chains>());
    }

    [Command(channel = 5)]
    void CmdSend(bool state)
    {
        RpcUpdate (state);
    }

    [ClientRpc(channel = 5)]
    void RpcUpdate(bool state)
    {
        // Each side needs at least two visuals, and the owning client also runs this, reapplying
        // its own state.
        chains.GetVisualLeft[0].enabled = state;
        chains.GetVisualLeft[1].enabled = state;
        chains.GetVisualRight[0].enabled = state;
        chains.GetVisualRight[1].enabled = state;
        chains.EnabledChains = state;
    }

    protected override void AddBehaviourToGameObject()
    {
        chains = GetComponent<Chains> ();
    }

    protected override void DefaultConfiguration()
    {
        sendRate = 1;
    }
}
