/*
 * Computes world-space bounds that enclose every collider under a GameObject and can turn them
 * into a BoxCollider. MakeBounds and MakeBoundsCollider reuse the shared _bounds field;
 * AddChildBoundsCollider builds its own bounds from non-trigger colliders, adds the box to this
 * object and records the result in localBounds.
 */
using UnityEngine;


public class EncapsulateColliderUtility : MonoBehaviour
{
    Bounds _bounds;

    public Bounds localBounds { get; private set; }

    // Use this for initialization
    void Start()
    {

    }

    public EncapsulateColliderUtility()
    {
        _bounds = new Bounds(Vector3.one, Vector3.one);
    }

    public void MakeBoundsCollider(GameObject go)
    {
        Collider[] allChilds = go.GetComponentsInChildren<Collider>();
        _bounds.center = go.transform.position;
        // Starting from zero size at the object's position means the pivot is always inside the
        // result, even if the colliders lie elsewhere.
        _bounds.size = Vector3.zero;

        foreach (Collider innerChild in allChilds)
        {
            _bounds.Encapsulate(innerChild.bounds);
        }

        BoxCollider bc = go.AddComponent<BoxCollider>();

        bc.center = go.transform.InverseTransformPoint(_bounds.center);
        bc.size = _bounds.size;

        Debug.Log(_bounds.center + " " + _bounds.size);
    }

    public void AddChildBoundsCollider(GameObject go, bool isTrigger)
    {
        Collider[] allChilds = go.GetComponentsInChildren<Collider>();
        Bounds goBound = new Bounds(Vector3.zero, Vector3.zero);
        goBound.center = go.transform.position;
        goBound.size = Vector3.zero;

        foreach (Collider innerChild in allChilds)
        {
            if (!innerChild.isTrigger)
                goBound.Encapsulate(innerChild.bounds);
        }

        BoxCollider bc = this.gameObject.AddComponent<BoxCollider>();

        bc.center = this.transform.InverseTransformPoint(goBound.center);
        bc.size = goBound.size;
        bc.isTrigger = isTrigger;

        // localBounds keeps the world-size extent but with its centre replaced by the box's local
        // centre.
        goBound.center = bc.center;
        localBounds = goBound;
    }

    public void MakeBounds(GameObject go)
    {
        Collider[] allChilds = go.GetComponentsInChildren<Collider>();
        _bounds.center = go.transform.position;
        _bounds.size = Vector3.zero;

        foreach (Collider innerChild in allChilds)
        {
            _bounds.Encapsulate(innerChild.bounds);
        }
    }

    public void ResetBound()
    {
        _bounds.center = Vector3.zero;
        _bounds.size = Vector3.zero;
    }

}
