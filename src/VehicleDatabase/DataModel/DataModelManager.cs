/*
 * Unity component, limited to one per GameObject, that holds the editable UserData and by default
 * keeps itself alive across scene loads.
 */
using System;
using UnityEngine.Serialization;

namespace VehicleDatabase.DataModel
{
    [UnityEngine.DisallowMultipleComponent]
    public sealed class DataModelManager : UnityEngine.MonoBehaviour
    {
        public bool dontDestroyOnLoad = true;

        [FormerlySerializedAs("userData")] public UserData userData;

        private void Awake()
        {
            if (dontDestroyOnLoad)
                UnityEngine.Object.DontDestroyOnLoad(this);
        }

        /// <summary>
        /// Editor Reset hook; the null check keeps any existing data.
        /// </summary>
        private void Reset()
        {
            if (userData == null)
                userData = new UserData();
        }
    }
}
