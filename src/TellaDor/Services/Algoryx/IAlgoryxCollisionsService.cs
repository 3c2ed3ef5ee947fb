/*
 * Declares how per-object contact callbacks are hooked into the AGX physics simulation, how
 * dynamic rigid bodies are registered with their tags, and how attached plugins are looked up by
 * type.
 */
using System;
using UnityEngine;

namespace TellaDor.Services.Algoryx
{
    /// <summary>
    /// Plugin attached to the collisions service.
    /// </summary>
    public interface IAlgoryxCollisionPlugin
    {
        T GetPlugin<T>() where T : class;
    }

    /// <summary>
    /// Registers collision listeners and dynamic rigid bodies in the physics simulation.
    /// </summary>
    public interface IAlgoryxCollisionsService : ISceneService
    {
        /// <summary>
        /// Enter and stay callbacks receive a double, both GameObjects, the geometry contact and
        /// the tags, and return the AGX keep-contact policy for that contact. Exit callbacks
        /// receive the geometry pair instead and return a bool.
        /// </summary>
        void AddEnterListener(VehicleDynamics.AGX.ICollisionable collisionable, Func<double, GameObject, GameObject, agxCollide.GeometryContact, Tags[], agxSDK.ContactEventListener.KeepContactPolicy> callback);
        void AddStayListener(VehicleDynamics.AGX.ICollisionable collisionable, Func<double, GameObject, GameObject, agxCollide.GeometryContact, Tags[], agxSDK.ContactEventListener.KeepContactPolicy> callback);
        void AddExitListener(VehicleDynamics.AGX.ICollisionable collisionable, Func<double, GameObject, GameObject, agxCollide.GeometryPair, bool> callback);
        void RemoveEnterListener(VehicleDynamics.AGX.ICollisionable collisionable);
        void RemoveStayListener(VehicleDynamics.AGX.ICollisionable collisionable);
        void RemoveExitListener(VehicleDynamics.AGX.ICollisionable collisionable);
        bool RegisterDynamicRigidBody(AGXUnity.RigidBody rigidBody, MultiTag tags);
        void DesregisterDynamicRigidBody(AGXUnity.RigidBody allRigidbody);
        T GetPlugin<T>() where T : class;
    }
}
