/*
 * Attaches MQRigidbodyNetPhysics, the only add-on tried here, to a given object.
 */
using UnityEngine;
using Zenject;

public class NetPhysicsBehaviourManager {

    public static void AddNetPhysicsManager(GameObject go, DiContainer container) {
        NetPhysicsBehaviour.AddBehaviour<MQRigidbodyNetPhysics>(go, container);

    }
}
