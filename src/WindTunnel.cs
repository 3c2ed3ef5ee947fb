/*
 * Positions and sizes a particle effect that shows the flow over a drag target each frame. The
 * effect is hidden when the manager has no velocity or the target is occluded. Otherwise its
 * emitter width follows the target's projected area, it faces the flow, and it sits at the
 * projected centroid plus an offset rotated by the manager's transform.
 */
using UnityEngine;

public partial class WindTunnel : MonoBehaviour
{
    public Transform effectParent;
    public ParticleSystem particles;

    public DragForceManager dragManager;
    public BaseDragForce dragTarget;
    public Vector3 offset;

    private void Update()
    {
        if (!dragManager.HasVelocity)
        {
            this.effectParent.gameObject.SetActive(false);
            return;
        }

        if (dragTarget.HasOcclusion)
        {
            this.effectParent.gameObject.SetActive(false);
            return;
        }

        this.effectParent.gameObject.SetActive(true);

        ParticleSystem.ShapeModule psShape = particles.shape;
        Vector3 scale = Vector3.one;
        scale.x = dragTarget.Area;
        psShape.scale = scale;

        // In local space the manager's direction is converted through the target's rigidbody
        // transform before the effect faces it.
        transform.forward = dragManager.space == Space.World ? dragManager.Direction : dragTarget.TransformVector(dragManager.Direction);
        Vector3 offsetRotation = dragManager.transform.TransformDirection(offset);
        transform.position = dragTarget.WorldCentroid + offsetRotation;
    }
}
