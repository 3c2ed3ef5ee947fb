/*
 * Validates type arguments for generic lookups. CheckType accepts only interface types that are
 * not in the list, and the list is built in Awake, so calls before Awake would hit a null array.
 */
using System;
using UnityEngine;
using VehiclePhysics;

namespace VehicleDynamics.ComponentBasedModel
{
    public class BlackList : MonoBehaviour
    {
        private Type[] blackList;

        private void Awake()
        {
            blackList = new Type[]
            {
                typeof(VehicleBase)
            };
        }

        /// <summary>
        /// Either returns true or throws, never returns false. Both failures raise
        /// ArgumentNullException with a message naming the type.
        /// </summary>
        public bool CheckType<T>()
        {
            var type = typeof(T);
            if (!type.IsInterface)
                throw new ArgumentNullException(string.Format("{0} must be an interface", type.Name));

            // Linear scan by exact type equality; derived or implementing types are not matched.
            for (int i = 0; i < blackList.Length; i++)
            {
                if (blackList[i] == type)
                    throw new ArgumentNullException(string.Format("{0} is in the blacklist. It cannot be returned", type.Name));
            }

            return true;
        }
    }
}
