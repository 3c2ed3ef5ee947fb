/*
 * Connects collisionable objects to the AGX simulation's contact events through one contact
 * listener per collisionable, created the first time a callback is added. The listener is added to
 * the native simulation at that point and removed once all three of its callbacks are null. On
 * each impact, contact or separation, the listener finds which geometry is the collisionable's
 * own. It then asks the service to identify the other geometry's GameObject and tags, first from
 * registered dynamic bodies and then from a geometry-to-shape cache. That cache is rebuilt by
 * scanning the scene whenever a lookup misses. FinalizeInScene detaches every listener and empties
 * all three maps.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using agxSDK;
using UnityEngine;
using VehicleDynamics.AGX;
using Object = UnityEngine.Object;

namespace TellaDor.Services.Algoryx
{
    /// <summary>
    /// Scene service of the contacts of the AGX simulation: each collisionable that adds a callback gets a contact
    /// listener of the scene's simulation, which calls its enter, stay and exit callbacks for the contacts of its
    /// geometries, with its object, the other object (the other geometry's body, or its shape when it has none) and the
    /// other's tags, when the other has one of the tags that the collisionable collides with (any, when it names none).
    /// The dynamic bodies registered (traffic vehicles) are the objects of their tags.
    /// </summary>
    public class AlgoryxCollisionsService : IAlgoryxCollisionsService
    {
        private const string LogTag = "AlgoryxCollisionsService";

        /// <summary>
        /// One listener per collisionable; an entry exists only while the listener is added to the
        /// simulation.
        /// </summary>
        private readonly Dictionary<ICollisionable, CollisionableListener> listeners = new Dictionary<ICollisionable, CollisionableListener>();
        /// <summary>
        /// Keyed by the native body id, so a geometry's rigid body maps straight to the tags
        /// registered for it.
        /// </summary>
        private readonly Dictionary<uint, MultiTag> dynamicBodies = new Dictionary<uint, MultiTag>();
        /// <summary>
        /// Filled lazily by Identify from a full scene scan, and never pruned until
        /// FinalizeInScene.
        /// </summary>
        private readonly Dictionary<agxCollide.Geometry, AGXUnity.Collide.Shape> shapes = new Dictionary<agxCollide.Geometry, AGXUnity.Collide.Shape>();

        public string ServiceName => GetType().ToString();
        public bool IsServiceReady { get; private set; }

        public event ServiceReady OnServiceReady;
        public event ServiceInitializationFailed OnServiceFailed;

        public void InitializeInScene(IExerciseConfiguration exerciseConfiguration)
        {
            // No setup is needed, so the service reports ready at once.
            IsServiceReady = true;
            if (ObjectUtil.IsNotNull(OnServiceReady))
            {
                OnServiceReady(this);
            }
        }

        public void FinalizeInScene()
        {
            foreach (CollisionableListener listener in listeners.Values)
            {
                // Each listener is detached from the native simulation before the map is cleared;
                // otherwise the simulation would keep calling it.
                AGXUnity.Simulation.Instance.Native.remove(listener);
            }
            listeners.Clear();
            dynamicBodies.Clear();
            shapes.Clear();
            IsServiceReady = false;
        }

        public void OnExerciseEndInScene()
        {
        }

        public void AddEnterListener(ICollisionable collisionable, Func<double, GameObject, GameObject, agxCollide.GeometryContact, Tags[], ContactEventListener.KeepContactPolicy> callback)
        {
            // Each collisionable keeps a single callback of each kind, so a second Add replaces
            // the first.
            Listener(collisionable).Enter = callback;
        }

        public void AddStayListener(ICollisionable collisionable, Func<double, GameObject, GameObject, agxCollide.GeometryContact, Tags[], ContactEventListener.KeepContactPolicy> callback)
        {
            Listener(collisionable).Stay = callback;
        }

        public void AddExitListener(ICollisionable collisionable, Func<double, GameObject, GameObject, agxCollide.GeometryPair, bool> callback)
        {
            Listener(collisionable).Exit = callback;
        }

        public void RemoveEnterListener(ICollisionable collisionable)
        {
            Remove(collisionable, listener => listener.Enter = null);
        }

        public void RemoveStayListener(ICollisionable collisionable)
        {
            Remove(collisionable, listener => listener.Stay = null);
        }

        public void RemoveExitListener(ICollisionable collisionable)
        {
            Remove(collisionable, listener => listener.Exit = null);
        }

        public bool RegisterDynamicRigidBody(AGXUnity.RigidBody rigidBody, MultiTag tags)
        {
            // GetInitialized returning null means the body has no native counterpart, so there
            // would be no id to key it by.
            if (ObjectUtil.IsNull(rigidBody) || rigidBody.GetInitialized<AGXUnity.RigidBody>() == null || ObjectUtil.IsNull(tags))
            {
                Debug.LogWarning(LogTag + " A dynamic rigid body without a native body or tags is not registered");
                return false;
            }
            // Registering the same body again overwrites its tags.
            dynamicBodies[rigidBody.Native.getId()] = tags;
            return true;
        }

        public void DesregisterDynamicRigidBody(AGXUnity.RigidBody allRigidbody)
        {
            if (ObjectUtil.IsNotNull(allRigidbody) && allRigidbody.Native != null)
            {
                dynamicBodies.Remove(allRigidbody.Native.getId());
            }
        }

        // No plugin is attached to this service.
        public T GetPlugin<T>() where T : class
        {
            return null;
        }

        private CollisionableListener Listener(ICollisionable collisionable)
        {
            CollisionableListener listener;
            // The first callback of any kind creates the listener and adds it to the simulation;
            // later calls reuse it.
            if (!listeners.TryGetValue(collisionable, out listener))
            {
                listener = new CollisionableListener(this, collisionable);
                listeners.Add(collisionable, listener);
                AGXUnity.Simulation.Instance.Native.add(listener);
            }
            return listener;
        }

        private void Remove(ICollisionable collisionable, Action<CollisionableListener> removeCallback)
        {
            CollisionableListener listener;
            if (!listeners.TryGetValue(collisionable, out listener))
            {
                return;
            }
            removeCallback(listener);
            // The listener is dropped and detached only once all three callbacks are null;
            // removing one kind keeps the others working.
            if (listener.Enter == null && listener.Stay == null && listener.Exit == null)
            {
                listeners.Remove(collisionable);
                AGXUnity.Simulation.Instance.Native.remove(listener);
            }
        }

        // The object of a geometry and its tags: a registered dynamic body's tags, else the MultiTag of the geometry's
        // body object (or of its shape's, when it has no body).
        private GameObject Identify(agxCollide.Geometry geometry, out Tags[] tags)
        {
            agx.RigidBody body = geometry.getRigidBody();
            MultiTag dynamicTags;
            // Registered dynamic bodies take precedence over any MultiTag found through the shape.
            if (body != null && dynamicBodies.TryGetValue(body.getId(), out dynamicTags))
            {
                tags = dynamicTags.Tags.ToArray();
                return dynamicTags.gameObject;
            }

            AGXUnity.Collide.Shape shape;
            // A miss, or a cached null entry, causes a scan of every Shape in the scene, which
            // refreshes the whole cache and not just this geometry.
            if (!shapes.TryGetValue(geometry, out shape) || ObjectUtil.IsNull(shape))
            {
                foreach (AGXUnity.Collide.Shape found in Object.FindObjectsOfType<AGXUnity.Collide.Shape>())
                {
                    if (found.NativeGeometry != null)
                    {
                        // Only shapes that already have a native geometry can be keyed.
                        shapes[found.NativeGeometry] = found;
                    }
                }
                shapes.TryGetValue(geometry, out shape);
            }
            if (ObjectUtil.IsNull(shape))
            {
                tags = new Tags[0];
                // An unidentified geometry yields a null object, and Other then reports the
                // contact as not relevant.
                return null;
            }

            AGXUnity.RigidBody shapeBody = shape.GetComponentInParent<AGXUnity.RigidBody>();
            // A shape under a rigid body is reported as the body's GameObject, so all the shapes
            // of one body identify as one object.
            GameObject other = ObjectUtil.IsNotNull(shapeBody) ? shapeBody.gameObject : shape.gameObject;
            MultiTag multiTag = other.GetComponent<MultiTag>();
            tags = ObjectUtil.IsNotNull(multiTag) ? multiTag.Tags.ToArray() : new Tags[0];
            return other;
        }

        /// <summary>
        /// The contact listener of one collisionable: a contact of one of its geometries with an object of the tags it
        /// collides with goes to its callbacks.
        /// </summary>
        private class CollisionableListener : ContactEventListener
        {
            private readonly AlgoryxCollisionsService service;
            private readonly ICollisionable collisionable;

            public Func<double, GameObject, GameObject, agxCollide.GeometryContact, Tags[], KeepContactPolicy> Enter;
            public Func<double, GameObject, GameObject, agxCollide.GeometryContact, Tags[], KeepContactPolicy> Stay;
            public Func<double, GameObject, GameObject, agxCollide.GeometryPair, bool> Exit;

            public CollisionableListener(AlgoryxCollisionsService service, ICollisionable collisionable)
                : base((int)ActivationMask.ALL)
            {
                this.service = service;
                this.collisionable = collisionable;
            }

            public override KeepContactPolicy impact(double time, agxCollide.GeometryContact geometryContact)
            {
                return Call(Enter, time, geometryContact);
            }

            public override KeepContactPolicy contact(double time, agxCollide.GeometryContact geometryContact)
            {
                return Call(Stay, time, geometryContact);
            }

            public override void separation(double time, agxCollide.GeometryPair geometryPair)
            {
                GameObject other;
                Tags[] tags;
                if (Exit != null && Other(geometryPair.first, geometryPair.second, out other, out tags))
                {
                    // The tags are found but not passed, because the exit callback does not take
                    // them; its bool result is not used.
                    Exit(time, collisionable.GameObject, other, geometryPair);
                }
            }

            private KeepContactPolicy Call(Func<double, GameObject, GameObject, agxCollide.GeometryContact, Tags[], KeepContactPolicy> callback, double time, agxCollide.GeometryContact geometryContact)
            {
                GameObject other;
                Tags[] tags;
                if (callback == null || !Other(geometryContact.geometry(0), geometryContact.geometry(1), out other, out tags))
                {
                    // Contacts without a callback, or with an object of no wanted tag, are left to
                    // the simulation untouched.
                    return KeepContactPolicy.KEEP_CONTACT;
                }
                // Only contacts that reach an enter or stay callback update LastCollision;
                // separations never do.
                collisionable.LastCollision = time;
                return callback(time, collisionable.GameObject, other, geometryContact, tags);
            }

            // The other object of a contact of one of the collisionable's geometries, if it has a tag it collides with.
            private bool Other(agxCollide.Geometry first, agxCollide.Geometry second, out GameObject other, out Tags[] tags)
            {
                other = null;
                tags = null;
                agxCollide.Geometry[] mine = collisionable.NativeGeometries;
                // If the first geometry is the collisionable's own, the other one is the second,
                // and vice versa; if neither is its own, the contact is ignored. If both are its
                // own, the second is treated as the other.
                agxCollide.Geometry otherGeometry = mine.Contains(first) ? second : mine.Contains(second) ? first : null;
                if (otherGeometry == null)
                {
                    return false;
                }
                other = service.Identify(otherGeometry, out tags);
                List<Tags> collisionWith = collisionable.CollisionWith;
                // A null or empty CollisionWith accepts any identified object. Otherwise at least
                // one tag must match: for example, CollisionWith [A] with tags [B, A] passes, and
                // tags [B] does not.
                return other != null && (collisionWith == null || collisionWith.Count == 0 || tags.Any(collisionWith.Contains));
            }
        }
    }
}
