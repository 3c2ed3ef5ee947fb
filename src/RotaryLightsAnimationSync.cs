/*
 * Mirrors the "Rotate" bool of a vehicle's rotary light animator from the peer with authority to
 * the others: NetUpdate reads it and sends it by command to the server, which relays it by client
 * RPC to every client. The animator is the first child animator, inactive ones included, having
 * the rotating light layer; without one the behaviour is not added.
 */
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Synchronizes the rotary lights animation of a vehicle (the "Rotate" parameter of the animator with the "RotativeLight"
/// layer) from its authority to the other peers.
/// </summary>
public class RotaryLightsAnimationSync : NetAuthorityBehaviour
{
    private const string RotateParameter = "Rotate";
    private const string RotativeLightLayer = "RotativeLight";

    [SerializeField]
    private Animator rotaryLightAnimator;

    public Animator RotaryLightAnimator
    {
        get { return rotaryLightAnimator; }
    }

    protected override bool ShouldAddBehaviour()
    {
        return ObjectUtil.IsNotNull(FindRotaryLightAnimator());
    }

    protected override void AddBehaviourToGameObject()
    {
        rotaryLightAnimator = FindRotaryLightAnimator();
    }

    protected override void DefaultConfiguration()
    {
        sendRate = 2;
    }

    protected override void NetUpdate()
    {
        if (ObjectUtil.IsNull(rotaryLightAnimator))
            return;

        CmdSendRotate(rotaryLightAnimator.GetBool(RotateParameter));
    }

    [Command(channel = 5)]
    void CmdSendRotate(bool rotate)
    {
        RpcReceiveRotate(rotate);
    }

    [ClientRpc(channel = 5)]
    void RpcReceiveRotate(bool rotate)
    {
        // The RPC also reaches the authority's own client; returning there keeps its local
        // animator the only source of the value.
        if (hasAuthority || ObjectUtil.IsNull(rotaryLightAnimator))
            return;

        rotaryLightAnimator.SetBool(RotateParameter, rotate);
    }

    private Animator FindRotaryLightAnimator()
    {
        foreach (Animator animator in GetComponentsInChildren<Animator>(true))
        {
            // GetLayerIndex gives -1 for a missing layer, so only an animator with the rotating
            // light layer is taken.
            if (animator.GetLayerIndex(RotativeLightLayer) >= 0)
                return animator;
        }
        return null;
    }
}
