/*
 * Tracks Carriable-tagged rigidbodies inside this trigger and deactivates all of them when the
 * component is disabled, so their objects disappear along with it.
 */
using UnityEngine;

public class DumperRigidBodiesContainer : MonoBehaviour
{
    System.Collections.Generic.List<Rigidbody> _RigidBodiesInDumper = new System.Collections.Generic.List<Rigidbody>();

    void OnTriggerEnter(Collider col)
    {
        Rigidbody rb = col.attachedRigidbody;
        if (rb && rb.CompareTag("Carriable"))
        {
            // This check keeps a body with several colliders from being listed more than once.
            if (!_RigidBodiesInDumper.Contains(rb))
                _RigidBodiesInDumper.Add(rb);
        }
    }

    void OnTriggerExit(Collider col)
    {
        Rigidbody rb = col.attachedRigidbody;
        if (rb && rb.CompareTag("Carriable"))
        {
            if (_RigidBodiesInDumper.Contains(rb))
                _RigidBodiesInDumper.Remove(rb);
        }
    }

    void OnDisable()
    {
        foreach (Rigidbody rb in _RigidBodiesInDumper)
        {
           // Listed bodies are deactivated and the list is emptied, so a later enable starts with
           // none.
           rb.gameObject.SetActive(false);
        }
        _RigidBodiesInDumper.Clear();
    }

    void OnDestroy()
    {
        _RigidBodiesInDumper.Clear();
        _RigidBodiesInDumper = null;
    }
}
