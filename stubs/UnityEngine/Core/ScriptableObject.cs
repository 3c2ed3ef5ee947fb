// Stand-in for UnityEngine.ScriptableObject (Unity engine): data assets; CreateInstance runs Awake and
// OnEnable, and destroying one runs OnDisable and OnDestroy, as in Unity.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        internal static readonly List<ScriptableObject> AllInstances = new List<ScriptableObject>();

        public ScriptableObject()
        {
            AllInstances.Add(this);
        }

        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)CreateInstance(typeof(T));
        }

        public static ScriptableObject CreateInstance(Type type)
        {
            var instance = (ScriptableObject)Activator.CreateInstance(type, true);
            instance.name = string.Empty;
            ObjectCloner.FillSerializedDefaults(instance);
            Lifecycle.Send(instance, "Awake");
            Lifecycle.Send(instance, "OnEnable");
            return instance;
        }

        public static ScriptableObject CreateInstance(string className)
        {
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                var type = assembly.GetType(className);
                if (type != null && typeof(ScriptableObject).IsAssignableFrom(type))
                {
                    return CreateInstance(type);
                }
            }
            return null;
        }

        /// <summary>
        /// Empty in this stub; in Unity it marks the object as changed so the editor saves it.
        /// </summary>
        public void SetDirty()
        {
        }

        internal override void DestroyNow()
        {
            if (destroyed)
            {
                return;
            }
            Lifecycle.Send(this, "OnDisable");
            Lifecycle.Send(this, "OnDestroy");
            AllInstances.Remove(this);
            destroyed = true;
        }
    }
}
