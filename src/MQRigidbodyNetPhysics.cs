/*
 * Network physics add-on that, once initialized, locks rotation on every Rigidbody in the object
 * and its children. It keeps itself only on objects that carry an ExcavatorControl, DumperControl
 * or WheelLoaderControl component.
 */
using UnityEngine;
using VehiclePhysics.Specialized;

public class MQRigidbodyNetPhysics : NetPhysicsBehaviour {

    protected override void Init() {
        Rigidbody[] rigidbodies = GetComponentsInChildren<Rigidbody>();
        foreach (var rigidbody in rigidbodies) {
            rigidbody.freezeRotation = true;
            rigidbody.constraints = RigidbodyConstraints.FreezeRotation;
        }
    }

    /// <summary>
    /// AddBehaviour calls this right after AddComponent; false makes it destroy this component at
    /// once.
    /// </summary>
    protected override bool ShouldAddBehaviour() {
        return ObjectUtil.IsNotNull(GetComponent<ExcavatorControl>()) ||
               ObjectUtil.IsNotNull(GetComponent<DumperControl>()) ||
               ObjectUtil.IsNotNull(GetComponent<WheelLoaderControl>());
    }
}
