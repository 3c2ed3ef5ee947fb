/*
 * Acts as a one-shot configurator: when a HandlebarDescriptor is present, it registers the
 * handlebar object as a network child of this object through NetGameObjectUtils and then removes
 * itself.
 */
using duCK.Networking;
using UnityEngine;

public class MotorBikeHandlebarSync : NetAuthorityBehaviour
{
    public HandlebarDescriptor descriptor;
    protected override bool ShouldAddBehaviour()
    {
        return ObjectUtil.IsNotNull(GetComponent<HandlebarDescriptor>());
    }

    protected override void AddBehaviourToGameObject()
    {
        HandlebarDescriptor _descriptor = GetComponent<HandlebarDescriptor>();
        descriptor = _descriptor;
        NetGameObjectUtils.AddNetChild(this.gameObject, descriptor.handlebar.gameObject, true);
    }

    protected override void DefaultConfiguration()
    {
        DestroyImmediate(this, true);
    }
}
