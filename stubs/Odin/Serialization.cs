// Stand-in for Odin Serializer's Unity integration (Sirenix.Serialization): SerializeUnityObject keeps in
// a SerializationData the members that Odin serializes and Unity cannot (interfaces, abstract classes,
// polymorphic arrays, dictionaries, ...); DeserializeUnityObject writes them back.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Sirenix.Serialization
{
    [Serializable]
    public struct SerializationData
    {
        /// <summary>
        /// Keeps live values, not the serialized bytes or nodes of Odin's SerializationData; Unity
        /// does not serialize an internal Dictionary field, so nothing kept here outlives Unity's
        /// own serialization.
        /// </summary>
        internal Dictionary<string, object> Members;
    }

    public interface ISupportsPrefabSerialization
    {
        SerializationData SerializationData { get; set; }
    }

    public class SerializationContext
    {
    }

    public class DeserializationContext
    {
    }

    public static class UnitySerializationUtility
    {
        private const BindingFlags FieldFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        public static void SerializeUnityObject(UnityEngine.Object unityObject, ref SerializationData data, bool serializeUnityFields = false, SerializationContext context = null)
        {
            data.Members = new Dictionary<string, object>();
            foreach (var field in OdinFields(unityObject.GetType(), serializeUnityFields))
            {
                data.Members[field.DeclaringType.FullName + "." + field.Name] = Snapshot(field.GetValue(unityObject));
            }
        }

        public static void DeserializeUnityObject(UnityEngine.Object unityObject, ref SerializationData data, DeserializationContext context = null)
        {
            if (data.Members == null)
            {
                return;
            }
            foreach (var field in OdinFields(unityObject.GetType(), true))
            {
                object value;
                if (data.Members.TryGetValue(field.DeclaringType.FullName + "." + field.Name, out value))
                {
                    field.SetValue(unityObject, Snapshot(value));
                }
            }
        }

        private static IEnumerable<FieldInfo> OdinFields(Type type, bool serializeUnityFields)
        {
            for (var current = type; current != null && current.Namespace != "UnityEngine"; current = current.BaseType)
            {
                foreach (var field in current.GetFields(FieldFlags))
                {
                    if (field.IsInitOnly || field.IsLiteral || field.FieldType == typeof(SerializationData))
                    {
                        continue;
                    }
                    // Odin's default policy also takes members marked [OdinSerialize]; this stub
                    // does not look for that attribute.
                    var serialized = (field.IsPublic || field.IsDefined(typeof(SerializeField), true)) && !field.IsDefined(typeof(NonSerializedAttribute), false);
                    if (serialized && (serializeUnityFields || !UnitySerializes(field.FieldType)))
                    {
                        yield return field;
                    }
                }
            }
        }

        // What Unity serializes by itself: primitives, strings, enums, Unity objects, and arrays or lists of
        // them or of concrete [Serializable] classes and structs.
        private static bool UnitySerializes(Type type)
        {
            if (type.IsArray)
            {
                return type.GetArrayRank() == 1 && UnitySerializesElement(type.GetElementType());
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                return UnitySerializesElement(type.GetGenericArguments()[0]);
            }
            return UnitySerializesElement(type);
        }

        private static bool UnitySerializesElement(Type type)
        {
            if (type.IsPrimitive || type.IsEnum || type == typeof(string) || typeof(UnityEngine.Object).IsAssignableFrom(type))
            {
                return true;
            }
            if (type.IsInterface || type.IsAbstract || type.IsGenericType || type.IsArray)
            {
                return false;
            }
            return type.IsDefined(typeof(SerializableAttribute), false) || type.Namespace == "UnityEngine";
        }

        // Arrays and lists are copied, so that later changes to the object do not change what was kept.
        private static object Snapshot(object value)
        {
            // Arrays and List<T> are copied one level deep; any other object is shared, whereas
            // Odin builds new objects when it deserializes.
            var array = value as Array;
            if (array != null)
            {
                return array.Clone();
            }
            var list = value as IList;
            if (list != null && value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>))
            {
                return Activator.CreateInstance(value.GetType(), list);
            }
            return value;
        }
    }
}
