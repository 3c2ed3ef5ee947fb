/*
 * Mirrors a pedestrian's locomotion animation across the network. The sending side reads three
 * float parameters from an Animator found on an ancestor and sends them through a Command. The
 * server relays them in a ClientRpc, and every other client writes them into the Animator on its
 * own GameObject. The parameter ids come from NetStart, and the Animator reference is found once
 * and then cached.
 */
using UnityEngine;
using UnityEngine.Networking;

public class PedestrianAnimationSync : NetAuthorityBehaviour
{
    Animator animator;

    /// <summary>
    /// Hashed parameter ids; they stay zero until NetStart runs.
    /// </summary>
    int speedId, angularSpeedId, directionId;

    protected override void NetStart()
    {
        speedId = Animator.StringToHash ("Speed");
        angularSpeedId = Animator.StringToHash ("AngularSpeed");
        directionId = Animator.StringToHash ("Direction");
    }

    protected override void NetUpdate()
    {
        // Searches from the parent upward and never checks this object itself, so if no ancestor
        // has an Animator nothing is sent.
        GetParentAnimator ();
        
        if (ObjectUtil.IsNull (animator))
            return;

        CmdBroadcastAnimationParameters (animator.GetFloat(speedId), animator.GetFloat(angularSpeedId), animator.GetFloat(directionId));
    }

    [Command(channel = 3)]
    private void CmdBroadcastAnimationParameters(float speed, float angularSpeed, float direction)
    {
        RpcSetAnimationParameters (speed, angularSpeed, direction);
    }

    [ClientRpc (channel = 3)]
    private void RpcSetAnimationParameters(float speed, float angularSpeed, float direction)
    {
        // The owner already drives its own Animator, so only the other clients apply the values.
        if (hasAuthority)
            return;

        GetLocalAnimator ();

        if (ObjectUtil.IsNull (animator))
            return;

        animator.SetFloat (speedId, speed);
        animator.SetFloat (angularSpeedId, angularSpeed);
        animator.SetFloat (directionId, direction);
    }

    private void GetLocalAnimator()
    {
        if (ObjectUtil.IsNull (animator)) 
        {

            animator = GetComponent<Animator> ();
            InitAnimator ();
        }
    }

    void GetParentAnimator()
    {
        if (ObjectUtil.IsNotNull (animator))
            return;

        Animator tempAnimator;
        var tempTransform = transform;
        // Example: for Root/Body/Self it checks Body, then Root, and gives up when Root has no
        // parent.
        do
        {
            if (ObjectUtil.IsNull (tempTransform.parent))
                return;

            tempTransform = tempTransform.parent;
            tempAnimator = tempTransform.GetComponent<Animator> ();

        } while (ObjectUtil.IsNull (tempAnimator));

        animator = tempAnimator;
        InitAnimator ();
    }

    void InitAnimator()
    {
        if (ObjectUtil.IsNull (animator)) 
            return;

        animator.enabled = true;
        animator.logWarnings = false;
    }

    protected override bool ShouldAddBehaviour()
    {
        return name.Contains ("Pedestrian") && !name.Contains("Crossing");
    }

    protected override void AddBehaviourToGameObject()
    {
    }

    protected override void DefaultConfiguration()
    {
        sendRate = 3;
    }
}
