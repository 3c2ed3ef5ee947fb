/*
 * Snapshot of the IVehicleComponent instances on a component's GameObject and its children. Its
 * lookups ask each instance, in order, which objects it exposes for a requested type.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using VehicleDynamics;

namespace VehicleDynamics.ComponentBasedModel
{
    [Serializable]
    public class Container : IContainer, IEnumerable<IVehicleComponent>
    {
        private readonly List<IVehicleComponent> list;
        public int Count { get; private set; }

        public Container(Component parent)
        {
            // GetComponentsInChildren includes the parent's own GameObject and only active
            // objects; components added later are not seen, and Count stays fixed.
            list = parent
                .GetComponentsInChildren<IVehicleComponent>()
                .Select(t => t)
                .ToList();
            Count = list.Count;
        }

        public void ForEach(Action<IVehicleComponent> action) => list.ForEach(action);

        public T GetVehicleComponent<T>() where T : class
        {
            foreach (var item in list)
            {
                // Each component decides what it returns, so the first non-null match in list
                // order wins.
                if (item.GetVehicleComponent<T>() is T result)
                    return result;
            }

            return null;
        }

        public T[] GetVehicleComponents<T>() where T : class
        {
            List<T> results = new List<T>();

            foreach (var item in list)
            {
                // Results keep the list order.
                results.AddRange(item.GetVehicleComponents<T>());
            }

            return results.ToArray();
        }

        public IEnumerator<IVehicleComponent> GetEnumerator() => list.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        public IVehicleComponent this[int index] => list[index];
    }
}
