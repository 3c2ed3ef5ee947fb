/*
 * Mirrors a free-route entity's animator across the network. The authoritative instance reads
 * whether its animator is enabled and its "Speed" float on each NetUpdate, then sends both through
 * a server command. The server relays them by RPC to every client, and non-owners copy them into
 * their own animator. The animator reference is taken from the descriptor in NetStart, so
 * AddBehaviourToGameObject must have resolved the descriptor first.
 */
using duCK.Networking;
using UnityEngine;
using UnityEngine.Networking;

public class FreeRouteEntityAnimationSync : NetAuthorityBehaviour
{

    #region Private vars

    [SerializeField]
    private FreeRouteEntityAnimationDescriptor _descriptor;
    private bool entityVisible;

    #endregion

    #region Public vars

    [HideInInspector]
    public Animator _animator;

    #endregion

    #region NetAuthorityBehaviour

    protected override void AddBehaviourToGameObject()
    {
        _descriptor = GetComponent<FreeRouteEntityAnimationDescriptor>();
    }

    protected override void DefaultConfiguration()
    {
        sendRate = 10;
    }

    protected override bool ShouldAddBehaviour()
    {
        return ObjectUtil.IsNotNull(GetComponent<FreeRouteEntityAnimationDescriptor>());
    }

    protected override void NetStart()
    {
        _animator = _descriptor._animator;
    }

    protected override void NetUpdate()
    {
        updateStatus();
    }
    #endregion
    #region Private methods

    private void updateStatus()
    {
        CmdSendIsMoving(getIsCurrentlyMoving(), getCurrentSpeed());
    }

    private bool getIsCurrentlyMoving()
    {
        return _animator.enabled;
    }

    private float getCurrentSpeed()
    {
        if (ObjectUtil.IsNull(_descriptor._animator))
        {
            Debug.LogError("animator null");
            return 0;
        }
        return _animator.GetFloat("Speed");
    }

    /// <summary>
    /// Virtual so subclasses can change how received values are applied; it returns silently if
    /// NetStart has not yet assigned an animator.
    /// </summary>
    protected virtual void setLocalAnimator(bool enabledValue, float animValue)
    {
        if (ObjectUtil.IsNull(_animator))
        {
            return;
        }
        _animator.logWarnings = false;
        _animator.enabled = enabledValue;
        _animator.SetFloat("Speed", animValue);
    }

    #endregion

    #region Network methods

    [Command(channel = 5)]
    private void CmdSendIsMoving(bool value, float speed)
    {
        RpcReceiveIsmoving(value, speed);
    }

    [ClientRpc(channel = 5)]
    private void RpcReceiveIsmoving(bool value, float speed)
    {
        // The owning client produced these values, so it skips applying them to its own animator.
        if (hasAuthority)
        {
            return;
        }
        setLocalAnimator(value, speed);
    }
    #endregion
}
