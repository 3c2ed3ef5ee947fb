using System;
using UnityEngine;

/// <summary>
/// Passes on the trigger messages of its GameObject's colliders, so that code that is not on the object
/// (perception sensors, bus stops, dumper call zones) can react: (the other collider, this GameObject).
/// </summary>
public class RigidBodyObservable : MonoBehaviour
{
    public event Action<Collider, GameObject> OnTriggerEnterObserver;
    public event Action<Collider, GameObject> OnTriggerStayObserver;
    public event Action<Collider, GameObject> OnTriggerExitObserver;

    private void OnTriggerEnter(Collider other)
    {
        if (OnTriggerEnterObserver != null)
            OnTriggerEnterObserver(other, gameObject);
    }

    private void OnTriggerStay(Collider other)
    {
        if (OnTriggerStayObserver != null)
            OnTriggerStayObserver(other, gameObject);
    }

    private void OnTriggerExit(Collider other)
    {
        if (OnTriggerExitObserver != null)
            OnTriggerExitObserver(other, gameObject);
    }

    private void OnDestroy()
    {
        OnTriggerEnterObserver = null;
        OnTriggerStayObserver = null;
        OnTriggerExitObserver = null;
    }
}
