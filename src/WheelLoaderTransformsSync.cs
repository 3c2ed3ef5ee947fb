/*
 * Registers the wheel loader's linkage transforms as network children of this object. These are
 * boom and bucket cylinder parts, bellcrank parts and the steering, boom and bucket axes, 13 in
 * all. After that the component removes itself.
 */
using UnityEngine;

class WheelLoaderTransformsSync : NetAuthorityBehaviour
{
    protected override bool ShouldAddBehaviour()
    {
        // Applies only to objects with a WheelLoaderDescriptor.
        return ObjectUtil.IsNotNull(GetComponent<WheelLoaderDescriptor>());
    }

    protected override void AddBehaviourToGameObject()
    {
        var wl_descriptor = GetComponent<WheelLoaderDescriptor>();
        // Each listed Transform's GameObject is passed to AddNetChild with true as the third
        // argument, while the wheel sync passes false.
        NetGameObjectUtils.AddNetChild(gameObject, wl_descriptor.boomCylinder.axis.gameObject, true);
        NetGameObjectUtils.AddNetChild(gameObject, wl_descriptor.boomCylinder.piston.gameObject, true);
        NetGameObjectUtils.AddNetChild(gameObject, wl_descriptor.boomCylinder.link.gameObject, true);
        NetGameObjectUtils.AddNetChild(gameObject, wl_descriptor.bucketCylinder.axis.gameObject, true);
        NetGameObjectUtils.AddNetChild(gameObject, wl_descriptor.bucketCylinder.piston.gameObject, true);
        NetGameObjectUtils.AddNetChild(gameObject, wl_descriptor.bucketCylinder.link.gameObject, true);
        NetGameObjectUtils.AddNetChild(gameObject, wl_descriptor.bellcrank.axis.gameObject, true);
        NetGameObjectUtils.AddNetChild(gameObject, wl_descriptor.bellcrank.front.gameObject, true);
        NetGameObjectUtils.AddNetChild(gameObject, wl_descriptor.bellcrank.bucketAxis.gameObject, true);
        NetGameObjectUtils.AddNetChild(gameObject, wl_descriptor.bellcrank.bucketLink.gameObject, true);
        NetGameObjectUtils.AddNetChild(gameObject, wl_descriptor.steeringAxis.gameObject, true);
        NetGameObjectUtils.AddNetChild(gameObject, wl_descriptor.boomAxis.gameObject, true);
        NetGameObjectUtils.AddNetChild(gameObject, wl_descriptor.bucketAxis.gameObject, true);
    }

    protected override void DefaultConfiguration()
    {
        // DestroyImmediate with allowDestroyingAssets true removes the component at once, so it
        // performs no sync of its own.
        DestroyImmediate(this, true);
    }
}
