// Part of the PlayMaker stand-in, not a PlayMaker API: the copy of an Fsm that a clone of a PlayMakerFSM gets
// (Unity gives each instance its own deserialized FSM). States, actions, transitions and variables are copied
// keeping which of them are shared (an action's field and the FSM variable stay one object); events and global
// variables are shared; GameObjects and components inside the source's hierarchy are mapped to their clones.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace HutongGames.PlayMaker
{
    internal sealed class FsmCopy
    {
        private const BindingFlags FieldFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        private readonly Dictionary<object, object> copies = new Dictionary<object, object>(ReferenceComparer.Instance);
        private readonly Transform sourceTop;
        private readonly Transform cloneTop;

        private FsmCopy(GameObject source, GameObject clone)
        {
            // The top of the copied hierarchy: the source's root and the clone's ancestor as many levels up.
            sourceTop = source.transform;
            cloneTop = clone.transform;
            while (sourceTop.parent != null && cloneTop != null)
            {
                sourceTop = sourceTop.parent;
                cloneTop = cloneTop.parent;
            }
        }

        internal static Fsm Copy(Fsm fsm, GameObject source, GameObject clone)
        {
            return (Fsm)new FsmCopy(source, clone).CopyValue(fsm);
        }

        private object CopyValue(object value)
        {
            if (value == null)
            {
                return null;
            }
            var unityObject = value as UnityEngine.Object;
            if (!ReferenceEquals(unityObject, null))
            {
                return MapObject(unityObject);
            }
            var type = value.GetType();
            if (type.IsValueType || value is string || value is Type || value is Delegate || value is FsmEvent || FsmVariables.GlobalVariables.Holds(value))
            {
                return value;
            }
            object copy;
            if (copies.TryGetValue(value, out copy))
            {
                return copy;
            }
            var array = value as Array;
            if (array != null)
            {
                var arrayCopy = Array.CreateInstance(type.GetElementType(), array.Length);
                copies[value] = arrayCopy;
                for (var i = 0; i < array.Length; i++)
                {
                    arrayCopy.SetValue(CopyValue(array.GetValue(i)), i);
                }
                return arrayCopy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                copies[value] = list;
                foreach (var item in (IList)value)
                {
                    list.Add(CopyValue(item));
                }
                return list;
            }
            var ours = type.Assembly == typeof(Fsm).Assembly;
            if (!ours && !(value is FsmStateAction) && !type.IsDefined(typeof(SerializableAttribute), false))
            {
                return value;
            }
            copy = Activator.CreateInstance(type, true);
            copies[value] = copy;
            for (var current = type; current != null && current != typeof(object); current = current.BaseType)
            {
                var ourType = current.Assembly == typeof(Fsm).Assembly;
                foreach (var field in current.GetFields(FieldFlags))
                {
                    if (field.IsDefined(typeof(NonSerializedAttribute), false) || field.IsInitOnly || field.IsLiteral)
                    {
                        continue;
                    }
                    if (ourType || field.IsPublic || field.IsDefined(typeof(SerializeField), true))
                    {
                        field.SetValue(copy, CopyValue(field.GetValue(value)));
                    }
                }
            }
            return copy;
        }

        private UnityEngine.Object MapObject(UnityEngine.Object value)
        {
            var component = value as Component;
            var gameObject = component != null ? component.gameObject : value as GameObject;
            if (gameObject == null || cloneTop == null)
            {
                return value;
            }
            var path = new List<int>();
            var source = gameObject.transform;
            for (; source != null && source != sourceTop; source = source.parent)
            {
                path.Add(source.GetSiblingIndex());
            }
            if (source == null)
            {
                return value;
            }
            var clone = cloneTop;
            for (var i = path.Count - 1; i >= 0; i--)
            {
                if (path[i] >= clone.childCount)
                {
                    return value;
                }
                clone = clone.GetChild(path[i]);
            }
            if (component == null)
            {
                return clone.gameObject;
            }
            var sourceComponents = gameObject.GetComponents<Component>();
            var cloneComponents = clone.gameObject.GetComponents<Component>();
            var index = Array.IndexOf(sourceComponents, component);
            return index >= 0 && index < cloneComponents.Length ? cloneComponents[index] : value;
        }

        private sealed class ReferenceComparer : IEqualityComparer<object>
        {
            internal static readonly ReferenceComparer Instance = new ReferenceComparer();

            public new bool Equals(object x, object y)
            {
                return ReferenceEquals(x, y);
            }

            public int GetHashCode(object obj)
            {
                return RuntimeHelpers.GetHashCode(obj);
            }
        }
    }
}
