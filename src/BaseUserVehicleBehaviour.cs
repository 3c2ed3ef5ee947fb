/*
 * Abstract MonoBehaviour base that gives vehicle behaviours empty lifecycle hooks and a lookup
 * that only finds the object itself, so subclasses override just the stages they need.
 */
using TellaDor.SimulatorModes;
using UnityEngine;
using VehicleFactory;

public abstract class BaseUserVehicleBehaviour : MonoBehaviour, IUserVehicleBehaviour, IContainer
{
#region IUserVehicleBehaviour
	public virtual int Order => 0;
    public virtual void Instantiate(Transform parent, VehicleFactory.VehicleFactory vehicleFactory, BaseUserVehicle frontUserVehicle, VehicleFactory.VehicleFactory frontFactory) { }
    public virtual void InitMyself() { }
    public virtual void InitWithDependencies(IContainer container) { }
    public virtual void ApplySerializedSettings() { }
    public virtual void ApplyParsedSettings() { }
    public virtual void OnUpdate() {}
    public virtual void OnFixedUpdate() {}
    public virtual void StartSpawn() {}
    public virtual void EndSpawn() {}
    public virtual void Dispose() {}
    public virtual T GetVehicleComponent<T>() where T : class
    {
	    // The lookup answers only for this object. It returns itself when it is a T, and otherwise
	    // null, since default(T) is null under the class constraint.
	    if (this is T) { return this as T; }

	    return default(T);
    }
    public virtual T[] GetVehicleComponents<T>() where T : class
    {
	    // Follows the same rule as the single lookup, but a miss yields an empty array rather than
	    // null, so callers can concatenate results without null checks.
	    if (this is T) { return new [] { this as T }; }

	    return new T[0];
    }
#endregion IUserVehicleBehaviour

}
