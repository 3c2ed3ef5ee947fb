/*
 * Registers the ramp part as a networked child of the object that carries the RampDescriptor, then
 * removes this component at once, including from a prefab asset.
 */
using UnityEngine.Networking;
using TellaDor.Vehicles;

public class RampSync : NetAuthorityBehaviour 
{
    protected override bool ShouldAddBehaviour()
    {
        return GetComponent<RampDescriptor>() != null;
    }

    protected override void AddBehaviourToGameObject()
    {
        RampDescriptor descriptor = GetComponent<RampDescriptor>();

        NetGameObjectUtils.AddNetChild(this.gameObject, descriptor.ramp.gameObject, true);
    }

    protected override void DefaultConfiguration()
    {
        DestroyImmediate (this, true);
    }
}
