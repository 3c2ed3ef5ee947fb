// Part of the Unity engine stand-in: what Object.Instantiate copies. As in Unity, the clone gets the
// serialized fields (public or [SerializeField], not [NonSerialized]) of each component; references to
// objects inside the cloned hierarchy point to their clones, serializable data is copied deep.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class ObjectCloner
    {
        private const BindingFlags FieldFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        private static readonly HashSet<Type> EngineBases = new HashSet<Type>
        {
            typeof(object), typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(ScriptableObject), typeof(Transform)
        };

        internal static Dictionary<Object, Object> CloneHierarchy(GameObject source)
        {
            var map = new Dictionary<Object, Object>(ReferenceComparer.Instance);
            CreateClones(source, null, map);
            foreach (var pair in map.ToList())
            {
                if (pair.Key is Component)
                {
                    CopySerializedFields(pair.Key, pair.Value, map);
                }
            }
            return map;
        }

        internal static Object CloneStandalone(Object original)
        {
            var copy = (Object)Activator.CreateInstance(original.GetType(), true);
            var map = new Dictionary<Object, Object>(ReferenceComparer.Instance) { { original, copy } };
            CopySerializedFields(original, copy, map);
            var scriptable = copy as ScriptableObject;
            if (scriptable != null)
            {
                Lifecycle.Send(scriptable, "Awake");
                Lifecycle.Send(scriptable, "OnEnable");
            }
            return copy;
        }

        private static GameObject CreateClones(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var clone = UnityHost.BuildAsset(() => new GameObject(source.name));
            clone.isAsset = false;
            clone.suspendLifecycle = true;
            clone.sceneValue = SceneManagement.SceneManager.GetActiveScene();
            clone.layer = source.layer;
            clone.tag = source.tag;
            clone.isStatic = source.isStatic;
            if (!source.activeSelf)
            {
                clone.SetActive(false);
            }
            map[source] = clone;
            if (source.transform.GetType() != typeof(Transform))
            {
                clone.AddComponent(source.transform.GetType());
            }
            map[source.transform] = clone.transform;
            if (parent != null)
            {
                clone.transform.SetParent(parent, false);
            }
            clone.transform.localPosition = source.transform.localPosition;
            clone.transform.localRotation = source.transform.localRotation;
            clone.transform.localScale = source.transform.localScale;
            foreach (var component in source.components)
            {
                if (component is Transform || !component.IsAlive)
                {
                    continue;
                }
                var copy = GameObject.NewComponent(component.GetType());
                clone.AttachComponent(copy);
                var behaviour = component as Behaviour;
                if (behaviour != null && !behaviour.enabled)
                {
                    ((Behaviour)copy).enabled = false;
                }
                map[component] = copy;
            }
            foreach (Transform child in source.transform.Children)
            {
                CreateClones(child.gameObject, clone.transform, map);
            }
            return clone;
        }

        private static void CopySerializedFields(object source, object target, Dictionary<Object, Object> map)
        {
            for (var type = source.GetType(); type != null && !EngineBases.Contains(type); type = type.BaseType)
            {
                // The engine's own components keep their state in fields that Unity copies natively.
                var engineType = type.Assembly == typeof(Object).Assembly;
                foreach (var field in type.GetFields(FieldFlags))
                {
                    if (engineType ? !field.IsStatic && !field.IsLiteral && !field.IsNotSerialized : IsSerialized(field))
                    {
                        field.SetValue(target, CopyValue(field.GetValue(source), map));
                    }
                }
            }
        }

        // As Unity's serializer does when it makes an object: serialized fields of serializable classes, arrays,
        // lists and strings are never null (an empty instance, array, list or string), to a depth of 10.
        internal static void FillSerializedDefaults(object target, int depth = 0)
        {
            if (depth > 10)
            {
                return;
            }
            for (var type = target.GetType(); type != null && !EngineBases.Contains(type) && type.Assembly != typeof(Object).Assembly; type = type.BaseType)
            {
                foreach (var field in type.GetFields(FieldFlags))
                {
                    if (!IsSerialized(field) || field.GetValue(target) != null)
                    {
                        continue;
                    }
                    var value = DefaultValue(field.FieldType);
                    if (value != null)
                    {
                        field.SetValue(target, value);
                        if (!(value is string) && !(value is IList))
                        {
                            FillSerializedDefaults(value, depth + 1);
                        }
                    }
                }
            }
        }

        private static object DefaultValue(Type type)
        {
            if (type == typeof(string))
            {
                return string.Empty;
            }
            if (type.IsArray && type.GetArrayRank() == 1)
            {
                return Array.CreateInstance(type.GetElementType(), 0);
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                return Activator.CreateInstance(type);
            }
            if (type.IsClass && !type.IsAbstract && !typeof(Object).IsAssignableFrom(type) && !typeof(Delegate).IsAssignableFrom(type)
                && type.IsDefined(typeof(SerializableAttribute), false) && type.GetConstructor(Type.EmptyTypes) != null)
            {
                return Activator.CreateInstance(type);
            }
            return null;
        }

        private static bool IsSerialized(FieldInfo field)
        {
            if (field.IsStatic || field.IsInitOnly || field.IsLiteral || field.IsNotSerialized)
            {
                return false;
            }
            // Any public or [SerializeField] field counts here whatever its type; Unity's
            // serializer skips fields of types it cannot serialize, such as Dictionary or
            // interface types, so in Unity a clone keeps its own initial value for them, while
            // here CopyValue hands the clone the original's value.
            return field.IsPublic || field.IsDefined(typeof(SerializeField), true);
        }

        private static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            if (value == null)
            {
                return null;
            }
            var unityObject = value as Object;
            if (unityObject != null)
            {
                Object mapped;
                return map.TryGetValue(unityObject, out mapped) ? mapped : unityObject;
            }
            var type = value.GetType();
            // A delegate on an object of the hierarchy calls its clone.
            var method = value as Delegate;
            Object target;
            // Delegate fields are copied here, rebound to the clone when their target lies in the
            // hierarchy; Unity does not serialize plain delegate fields, so there a clone does not
            // get them.
            if (method != null && method.Target is Object && map.TryGetValue((Object)method.Target, out target))
            {
                return Delegate.CreateDelegate(type, target, method.Method);
            }
            if (type.IsPrimitive || type.IsEnum || value is string || value is Delegate)
            {
                return value;
            }
            var array = value as Array;
            if (array != null)
            {
                var copy = Array.CreateInstance(type.GetElementType(), array.Length);
                for (var i = 0; i < array.Length; i++)
                {
                    copy.SetValue(CopyValue(array.GetValue(i), map), i);
                }
                return copy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (var item in (IList)value)
                {
                    list.Add(CopyValue(item, map));
                }
                return list;
            }
            // A serializable struct keeps its fields; its references into the hierarchy point to their clones.
            if (type.IsValueType && type.IsDefined(typeof(SerializableAttribute), false))
            {
                var copy = Activator.CreateInstance(type);
                foreach (var field in type.GetFields(FieldFlags))
                {
                    var fieldValue = field.GetValue(value);
                    // Only Object references and Object arrays are mapped; other reference fields
                    // of the struct, such as a list or a serializable class, stay shared with the
                    // original, where Unity gives the clone its own deep copy.
                    field.SetValue(copy, fieldValue is Object || fieldValue is Object[] ? CopyValue(fieldValue, map) : fieldValue);
                }
                return copy;
            }
            // A serializable class without a parameterless constructor is made as Unity's serializer makes it: without one.
            if (type.IsDefined(typeof(SerializableAttribute), false) && !type.IsValueType)
            {
                var copy = type.GetConstructor(Type.EmptyTypes) != null ? Activator.CreateInstance(type) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
                CopySerializedFields(value, copy, map);
                return copy;
            }
            return value;
        }

        private sealed class ReferenceComparer : IEqualityComparer<Object>
        {
            internal static readonly ReferenceComparer Instance = new ReferenceComparer();

            public bool Equals(Object x, Object y)
            {
                return ReferenceEquals(x, y);
            }

            public int GetHashCode(Object obj)
            {
                return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(obj);
            }
        }
    }
}
