/*
 * Logs the names of the two rigid bodies in every impact contact and otherwise keeps the base
 * behaviour.
 */
using UnityEngine;

namespace VehicleDynamics.AGX
{
    using agxCollide;

    using AGXUnity.Collide;

    public class DebugImpactListener : BaseAlgoryxImpactListener
    {
        protected override agxSDK.ContactEventListener.KeepContactPolicy DoEnterPolicy(double t, GameObject gameObject1, GameObject gameObject2,
            agxCollide.GeometryContact geometryContact, Tags[] tags)
        {
            // Indices 0 and 1 select the two rigid bodies of the geometry contact.
            Debug.Log($"Collision [{geometryContact.rigidBody(0).getName()}] and [{geometryContact.rigidBody(1).getName()}]");
            return base.DoEnterPolicy(t, gameObject1, gameObject2, geometryContact, tags);
        }
    }
}
