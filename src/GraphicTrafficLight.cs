/*
 * Exposes one traffic light's scene parts to a controller: an ID, the halo whose children are the
 * lamps, and an event raised when a solid collider enters its trigger.
 */
using System;
using UnityEngine;
[ExecuteInEditMode]
public class GraphicTrafficLight : MonoBehaviour
{
    [SerializeField]
    public int _id;

    public GameObject _Halo;

    public int ID
    {
        get { return _id; }
    }

    public event Action OnBarrierCollision;

    // Use this for initialization
    void Start()
    {
        foreach (Transform item in _Halo.transform)
        {
            item.gameObject.SetActive(false);
        }
    }

    [ContextMenu("Fill")]
    void Fill()
    {
        _id = transform.GetSiblingIndex();
        _Halo = transform.GetChild(2).gameObject;
    }

    void OnTriggerEnter(Collider other)
    {
        // Trigger colliders are ignored, and nothing fires when there is no subscriber.
        if (OnBarrierCollision.IsNotNull() && !other.isTrigger)
        {
            OnBarrierCollision();
        }
    }
}
