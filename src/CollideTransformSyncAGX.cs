/*
 * Keeps an AGX collision shape's native geometry in step with its Unity transform: on a change,
 * the local pose is converted to AGX handedness and written to the native geometry, then the
 * parent rigid body's mass properties are recomputed.
 */
using AGXUnity;
using AGXUnity.Collide;
using UnityEngine;
using UnityEngine.Animations;

[RequireComponent(typeof(Shape))]
public class CollideTransformSyncAGX : MonoBehaviour
{
    private Shape collide;
    private RigidBody rb;

    private void Awake()
    {
        collide = GetComponent<Shape>();
        rb = GetComponentInParent<RigidBody>();
    }

    void LateUpdate()
    {
        if (transform.hasChanged)
        {
            SyncNative();
            // Clearing the flag means only later changes trigger another sync.
            transform.hasChanged = false;
        }
    }
    
    void SyncNative()
    {
        collide.NativeGeometry.setLocalTransform(new agx.AffineMatrix4x4(AGXUnity.Utils.Extensions.ToHandedQuat(collide.transform.localRotation), AGXUnity.Utils.Extensions.ToHandedVec3(collide.transform.localPosition)));

        if (rb != null)
        {
            rb.Native.updateMassProperties(7);
            rb.MassProperties.SetDefaultCalculated(rb.Native);
        }
    }
}
