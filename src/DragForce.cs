/*
 * A concrete drag component. On Awake it binds the object's Rigidbody, runs the base
 * initialisation, and builds a ColliderGroup whose world corners and center feed the base
 * projection.
 */
using EdyCommonTools;
using UnityEngine;
using UnityEngine.Serialization;

public class DragForce : BaseDragForce
{
    ColliderGroup colliderGroup;

    void Awake()
    {
        Rigidbody r = GetComponent<Rigidbody>();
        SetRigidbody(r);
        Init();

        colliderGroup = new ColliderGroup(gameObject);
    }

    protected override Vector3[] GetVertices()
    {
        return colliderGroup.WorldCorners;
    }

    protected override Vector3 GetCenter()
    {
        return colliderGroup.GetCenter();
    }
}
