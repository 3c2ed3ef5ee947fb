/*
 * Base AGX script component describing a collision participant: the tags it collides with, the
 * contact event mask, its rigidbody and the native geometries to watch, plus a settable time of
 * the last collision.
 */
using UnityEngine;
using AGXUnity;
using System.Collections.Generic;
using agxSDK;

namespace VehicleDynamics.AGX
{
    public class Collisionable : ScriptComponent, ICollisionable
    {
        [SerializeField] private List<Tags> _collisionWith;
        [SerializeField] private ContactEventListener.ActivationMask _activationMask;

        public List<Tags> CollisionWith => _collisionWith;

        public ContactEventListener.ActivationMask ActivationMask => _activationMask;

        protected agxCollide.Geometry[] _nativeGeometries;

        public RigidBody Rigidbody { get; protected set; }
        /// <summary>
        /// Null while Rigidbody is unset.
        /// </summary>
        public GameObject GameObject => Rigidbody?.gameObject;

        public virtual agxCollide.Geometry[] NativeGeometries
        {
            get
            {
                // Cached after the first call; the single slot stays null when no Shape exists on
                // this object or its children.
                if (_nativeGeometries == null)
                {
                    _nativeGeometries = new agxCollide.Geometry[1];

                    var shape = GetComponentInChildren<AGXUnity.Collide.Shape>();
                    if (shape != null)
                    {
                        _nativeGeometries[0] = shape.NativeGeometry;
                    }
                }

                return _nativeGeometries;
            }
        }

        public double LastCollision { get; set; }
    }
}
