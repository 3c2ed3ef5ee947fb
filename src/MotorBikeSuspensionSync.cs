/*
 * Each network tick the authority copy asks the server to relay a switch-off call, and every copy
 * without authority then disables the suspension descriptor's animator. DefaultConfiguration sets
 * that tick to once per second.
 */
using UnityEngine.Networking;

public class MotorBikeSuspensionSync : NetAuthorityBehaviour
{
	public AnimationSuspensionDescriptor descriptor;

	protected override void NetUpdate()
	{
		CmdBroadcastSwitchOff();
	}

	[Command(channel = 2)]
	private void CmdBroadcastSwitchOff()
	{
		RpcSwitchOff();
	}

	[ClientRpc(channel = 2)]
	private void RpcSwitchOff()
	{
		if (!hasAuthority)
		{
			if (descriptor != null && descriptor.animator != null)
			{
				descriptor.animator.enabled = false;
			}
		}
	}

	protected override bool ShouldAddBehaviour()
	{
		return ObjectUtil.IsNotNull(GetComponent<AnimationSuspensionDescriptor>());
	}

	protected override void AddBehaviourToGameObject()
	{
	}

	protected override void DefaultConfiguration()
	{
		sendRate = 1;
	}
}
