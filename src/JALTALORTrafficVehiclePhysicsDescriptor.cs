/*
 * Exposes the serialized front and back wheel colliders and the body collider of a traffic vehicle
 * through getter-only properties; the lists are returned directly, so callers can still modify
 * them.
 */
using TellaDor.Configuration;
using TellaDor.Services;
using System.Collections.Generic;
using UnityEngine;
using Zenject;

public class JALTALORTrafficVehiclePhysicsDescriptor : MonoBehaviour
{
    [SerializeField] List<WheelCollider> _frontWheels;
    [SerializeField] List<WheelCollider> _backWheels;
    [SerializeField] Collider _collider;

    public List<WheelCollider> FrontWheels
    {
        get
        {
            return _frontWheels;
        }
    }
    public List<WheelCollider> BackWheels
    {
        get
        {
            return _backWheels;
        }
    }

    public Collider VehicleCollider
    {
        get
        {
            return _collider;
        }
    }
}
