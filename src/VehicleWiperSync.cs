/*
 * Copies the "Wipers" animator layer from the authority to remote clients. Each NetUpdate the
 * authority samples state hash, normalized time and speed, and sends the sample only when it
 * differs from the last one sent. The server relays it as an RPC. Clients without authority then
 * jump their animator to that state at the received time and speed.
 */
using UnityEngine;
using UnityEngine.Networking;

public class VehicleWiperSync : NetAuthorityBehaviour 
{
    [SerializeField] private WiperDescriptor _wiperDescriptor;
    private Animator _animator;
    private WiperStatus _data;
    private WiperStatus _currentData;

    protected override bool ShouldAddBehaviour()
    {
        // The component is added only to objects that carry a WiperDescriptor.
        return ObjectUtil.IsNotNull(GetComponent<WiperDescriptor>()); 
    }

    protected override void AddBehaviourToGameObject()
    {
        _wiperDescriptor = GetComponent<WiperDescriptor>(); 
    }

    protected override void DefaultConfiguration()
    {
        sendRate = 8;
    }

    [Command(channel = 5)]
    protected virtual void CmdBroadcastSetWiperAnimator(WiperStatus wiperStatus)
    {
        RpcSetWiperAnimator(wiperStatus);
    }

    [ClientRpc(channel = 5)]
    protected virtual void RpcSetWiperAnimator(WiperStatus wiperStatus)
    {
        if (hasAuthority) return;
        
        SetLocalAnimator(wiperStatus);
    }
    
    protected override void NetStart()
    {
        // Requires _wiperDescriptor, set by AddBehaviourToGameObject or in the inspector.
        _animator = _wiperDescriptor.WiperAnimator;
        _data = default;
        _currentData = default;
    }

    protected override void NetUpdate()
    {
        // With no animator, _currentData keeps its last values and nothing new is sent.
        CurrentStatus();

        if (!EqualStatus())
        {
            // Records what is being sent so that the next comparison is made against it;
            // normalizedTime advancing as the clip plays also counts as a change.
            _data.normalizedTime = _currentData.normalizedTime;
            _data.speed = _currentData.speed;
            _data.stateNameHash = _currentData.stateNameHash;
            
            CmdBroadcastSetWiperAnimator(_currentData);
        }
    }

    private bool EqualStatus()
    {
        return _currentData.stateNameHash.Equals(_data.stateNameHash) &&
               _currentData.normalizedTime.Equals(_data.normalizedTime) &&
               _currentData.speed.Equals(_data.speed);
    }

    private void CurrentStatus()
    {
        if (ObjectUtil.IsNull(_animator)) return;
     
        _currentData.speed = _animator.speed;
        var stateInfo = _animator.GetCurrentAnimatorStateInfo(_animator.GetLayerIndex("Wipers"));
        _currentData.normalizedTime = stateInfo.normalizedTime;
        _currentData.stateNameHash = stateInfo.shortNameHash;
    }

    protected virtual void SetLocalAnimator(WiperStatus wiperStatus)
    {
        // Warnings are switched off before Play, which receives a state hash from the network.
        _animator.logWarnings = false;
        _animator.speed = wiperStatus.speed;
        // Play puts the layer in the given state at the normalized time, so the remote animation
        // lines up with the sender's.
        _animator.Play(wiperStatus.stateNameHash, _animator.GetLayerIndex("Wipers"), wiperStatus.normalizedTime);
    }

    public struct WiperStatus
    {
        public float speed;
        public float normalizedTime;
        public int stateNameHash;
    }
}
