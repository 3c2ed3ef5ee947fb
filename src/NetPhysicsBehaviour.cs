/*
 * Base class for per-vehicle network physics add-ons. AddBehaviour attaches a subclass and
 * destroys it again when the subclass rejects the object. Initialize and Release run Init and
 * Finish at most once per cycle, guarded by the initialized flag. OnPhysicsChange sends a status
 * flag to the activate or deactivate hook.
 */
using UnityEngine;
using Zenject;

public abstract class NetPhysicsBehaviour : MonoBehaviour {

    private bool initialized;

    protected abstract bool ShouldAddBehaviour();

    protected virtual void Init() { }
    protected virtual void Finish() { }

    protected virtual void OnPhysicsActivate() { }
    protected virtual void OnPhysicsDeactivate() { }

    public void Initialize() {
        // A second Initialize before Release does nothing, so Init never runs twice in a row.
        if (initialized) return;
        Init();
        initialized = true;
    }

    public void Release() {
        if (initialized == false) return;
        Finish();
        initialized = false;
    }

    public void OnPhysicsChange(bool status) {
        if (status) {
            OnPhysicsActivate();
        } else {
            OnPhysicsDeactivate();
        }
    }

    public static T AddBehaviour<T>(GameObject go, DiContainer container)
        where T : NetPhysicsBehaviour {
        T netPhysicsBehaviour = go.AddComponent<T>();
        if (!netPhysicsBehaviour.ShouldAddBehaviour()) {
            // The returned reference then points at a destroyed component, which Unity's equality
            // treats as null, so callers must check it.
            Object.DestroyImmediate(netPhysicsBehaviour, true);
        }

        return netPhysicsBehaviour;
    }

}
