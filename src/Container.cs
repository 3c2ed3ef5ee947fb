/*
 * Serializable set of behaviours that serves as the dependency lookup passed to each behaviour's
 * InitWithDependencies. Init must run first to build the interface list from the serialized array,
 * and every query then walks that list in array order.
 */
using UnityEngine;

using VehicleFactory;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

[System.Serializable]
public class Container : IContainer, IEnumerable<IUserVehicleBehaviour>, IEnumerable
{
    [UnityEngine.SerializeField]
    private BaseUserVehicleBehaviour[] behavioursList;
    private List<IUserVehicleBehaviour> interfaceList;

    public void Init()
    {
        // ForAll, both lookups and enumeration all read this list, so Init has to be called before
        // any of them.
        interfaceList = behavioursList.Select(t => (IUserVehicleBehaviour)t).ToList();
    }

    public void ForAll(Action<IUserVehicleBehaviour> action)
    {
	    interfaceList.ForEach(action);
    }

    public T GetVehicleComponent<T>() where T : class
    {
	    // Returns the first hit in list order, so if two behaviours match T the earlier one wins.
	    // Returns null if none match.
	    foreach (var item in interfaceList)
	    {
		    var component = item.GetVehicleComponent<T>();
		    if (component != null)
		    {
			    return component;
		    }
	    }

	    return default(T);
    }

    public T[] GetVehicleComponents<T>() where T : class
    {
	    var result = new List<T>();

        foreach (var item in interfaceList)
	    {
		    // Gathers matches from every behaviour and keeps duplicates.
		    result.AddRange(item.GetVehicleComponents<T>());
	    }

	    return result.ToArray();
    }

    public IEnumerator<IUserVehicleBehaviour> GetEnumerator()
    {
	    return interfaceList.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
	    return GetEnumerator();
    }
}
