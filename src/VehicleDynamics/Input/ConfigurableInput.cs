/*
 * Lets the module list be set as a serialized array instead of being found through fields. Unity's
 * serialization callbacks hand the object to Odin's UnitySerializationUtility, which stores its
 * data in serializationData.
 */
using UnityEngine;
using Sirenix.OdinInspector;
using Sirenix.Serialization;

namespace VehicleDynamics.Input
{
    [ShowOdinSerializedPropertiesInInspector]

    public class ConfigurableInput : BaseInput, ISerializationCallbackReceiver, ISupportsPrefabSerialization
    {
        [SerializeField]
        BaseInputModule[] inputModules;

        protected override BaseInputModule[] GetInputModules()
        {
            // Returned as configured, without the enabled filter the base applies, so disabled
            // entries are still initialised and still have Update called each frame.
            return inputModules;
        }
        [HideInInspector]
        [SerializeField]
        private SerializationData serializationData;
        SerializationData ISupportsPrefabSerialization.SerializationData { get { return this.serializationData; } set { this.serializationData = value; } }

        public void OnBeforeSerialize()
        {
            UnitySerializationUtility.SerializeUnityObject((UnityEngine.Object)this, ref this.serializationData, false, null);
        }

        public void OnAfterDeserialize()
        {
            UnitySerializationUtility.DeserializeUnityObject((UnityEngine.Object)this, ref this.serializationData, null);
        }
    }
}
