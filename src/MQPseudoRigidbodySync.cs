/*
 * Runs once through Init. On objects with an excavator, dumper or wheel loader control it freezes
 * rotation on every Rigidbody in the hierarchy, and in every case the component then removes
 * itself.
 */
using UnityEngine;
using VehiclePhysics.Specialized;

public class MQPseudoRigidbodySync : MonoBehaviour
{
    public void Init()
    {
        if (ObjectUtil.IsNull(GetComponent<ExcavatorControl>()) &&
            ObjectUtil.IsNull(GetComponent<DumperControl>()) &&
            ObjectUtil.IsNull(GetComponent<WheelLoaderControl>()))
        {
            Finish();
            return;
        }

        SwitchOff();
    }

    void SwitchOff()
    {
        var rigidBodies = GetComponentsInChildren<Rigidbody>();
        
        foreach (var rigidBody in  rigidBodies)
        {
            rigidBody.freezeRotation = true;
            rigidBody.constraints = RigidbodyConstraints.FreezeRotation;
        }

        Finish();
    }
    
    void Finish()
    {
        Destroy(this);
    }
}
