/*
 * Mirrors the left and right track animators of a machine. On each NetUpdate the owner reads the
 * current state of every layer of both animators and sends each state hash and normalized time
 * through a server command. The server relays them by RPC to all clients. Non-owners play that
 * state at that time with animator speed set to zero, so their tracks hold the received pose until
 * the next update instead of running on their own.
 */
using duCK.Networking;
using UnityEngine;
using UnityEngine.Networking;

public class MachineryTrackAnimationSync : NetAuthorityBehaviour
{
    #region Private vars
    [SerializeField]
    private TracksDescriptor _trackDescriptor;
    private AnimatorStateInfo _leftAnimatorStateInfo;
    private AnimatorStateInfo _rightAnimatorStateInfo;
    #endregion

    #region Animators

    private Animator _leftAnimator;

    private Animator _rightAnimator;

    #endregion

    #region NetAuthorityBehaviour

    protected override void NetUpdate()
    {
        // Sends one command per layer per track, so an animator with three layers sends three
        // messages on each update.
        for (int _layer = 0; _layer < _trackDescriptor.leftTrack.layerCount; _layer++)
        {
            _leftAnimatorStateInfo = _trackDescriptor.leftTrack.GetCurrentAnimatorStateInfo(_layer);
            CmdBroadcastSetTracksAnimator(true,_layer, _leftAnimatorStateInfo.shortNameHash, _leftAnimatorStateInfo.normalizedTime);
        }

        for (int _layer = 0; _layer < _trackDescriptor.rightTrack.layerCount; _layer++)
        {
            _rightAnimatorStateInfo = _trackDescriptor.rightTrack.GetCurrentAnimatorStateInfo(_layer);
            CmdBroadcastSetTracksAnimator(false,_layer, _rightAnimatorStateInfo.shortNameHash, _rightAnimatorStateInfo.normalizedTime);
        }

    }

    protected override bool ShouldAddBehaviour()
    {
        return ObjectUtil.IsNotNull(GetComponent<TracksDescriptor>());
    }

    protected override void AddBehaviourToGameObject()
    {
        _trackDescriptor = GetComponent<TracksDescriptor>();
    }

    protected override void DefaultConfiguration()
    {
        sendRate = 8;
    }

    #endregion

    #region Networking methods

    [Command(channel = 5)]
    protected virtual void CmdBroadcastSetTracksAnimator(bool left, int layer,int stateNameHash, float normalizedTime)
    {
        RpcSetTrackAnimator(left,layer,stateNameHash,normalizedTime);
    }

    [ClientRpc(channel = 5)]
    protected virtual void RpcSetTrackAnimator(bool left, int layer, int stateNameHash, float normalizedTime)
    {
        // The owner drives its own animators, so it ignores the relayed values.
        if (hasAuthority)
        {
            return;
        }
        SetLocalAnimator(left,layer, stateNameHash, normalizedTime);
    }

    protected override void NetStart()
    {
        // These are cached for SetLocalAnimator, while NetUpdate reads the descriptor directly.
        _rightAnimator = _trackDescriptor.rightTrack;
        _leftAnimator = _trackDescriptor.leftTrack;
    }

    private void SetLocalAnimator(bool left, int layer, int stateNameHash, float normalizedTime)
    {
        if (left)
        {
            _leftAnimator.logWarnings = false;
            // Speed zero freezes playback at normalizedTime, so the pose changes only when a new
            // update arrives.
            _leftAnimator.speed = 0;
            _leftAnimator.Play(stateNameHash, layer, normalizedTime);
        }
        else
        {
            _rightAnimator.logWarnings = false;
            _rightAnimator.speed = 0;
            _rightAnimator.Play(stateNameHash, layer, normalizedTime);
        }
    }
    #endregion
}
