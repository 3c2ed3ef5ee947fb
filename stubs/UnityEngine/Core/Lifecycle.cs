// Part of the Unity engine stand-in: how the engine calls a MonoBehaviour's messages (Awake, OnEnable,
// Start, Update, ..., OnDestroy) by name, as Unity does, when objects are activated, run and destroyed.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Lifecycle
    {
        private const BindingFlags MessageFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        private static readonly Dictionary<(Type, string), MethodInfo> messageCache = new Dictionary<(Type, string), MethodInfo>();

        // The awoken behaviours in script execution order, then in the order they woke up: the order of Start, Update
        // and the rest.
        internal static readonly List<MonoBehaviour> Behaviours = new List<MonoBehaviour>();

        internal static IEnumerable<GameObject> Hierarchy(GameObject root)
        {
            yield return root;
            foreach (var child in root.transform.Children.ToList())
            {
                foreach (var gameObject in Hierarchy(child.gameObject))
                {
                    yield return gameObject;
                }
            }
        }

        internal static void HierarchyActivated(GameObject root)
        {
            foreach (var gameObject in Hierarchy(root).ToList())
            {
                if (!gameObject.RunsLifecycle || !gameObject.activeInHierarchy)
                {
                    continue;
                }
                foreach (var component in gameObject.components.ToList())
                {
                    if (component.IsAlive && gameObject.activeInHierarchy)
                    {
                        ComponentActivated(component);
                    }
                }
            }
        }

        internal static void ComponentActivated(Component component)
        {
            var behaviour = component as MonoBehaviour;
            if (!component.awoken)
            {
                component.awoken = true;
                if (behaviour != null)
                {
                    var order = UnityHost.ExecutionOrder(behaviour);
                    var index = Behaviours.Count;
                    while (index > 0 && UnityHost.ExecutionOrder(Behaviours[index - 1]) > order)
                    {
                        index--;
                    }
                    Behaviours.Insert(index, behaviour);
                    Send(behaviour, "Awake");
                }
            }
            if (behaviour != null && behaviour.isActiveAndEnabled)
            {
                Send(behaviour, "OnEnable");
            }
        }

        // Called before the hierarchy under root goes inactive (or after, when alreadyInactive is set).
        internal static void HierarchyDeactivating(GameObject root, bool alreadyInactive = false)
        {
            foreach (var gameObject in Hierarchy(root).ToList())
            {
                var wasActive = alreadyInactive ? ActiveUpTo(gameObject, root) : gameObject.activeInHierarchy;
                if (!gameObject.RunsLifecycle || !wasActive)
                {
                    continue;
                }
                foreach (var behaviour in gameObject.components.OfType<MonoBehaviour>().ToList())
                {
                    Coroutines.Stop(behaviour, c => true);
                    if (behaviour.awoken && behaviour.enabled)
                    {
                        Send(behaviour, "OnDisable");
                    }
                }
            }
        }

        private static bool ActiveUpTo(GameObject gameObject, GameObject top)
        {
            for (var current = gameObject.transform; current != null; current = current.parent)
            {
                if (!current.gameObject.activeSelf)
                {
                    return false;
                }
                if (current.gameObject == top)
                {
                    return true;
                }
            }
            return true;
        }

        internal static void ComponentDestroying(Component component)
        {
            var behaviour = component as MonoBehaviour;
            if (behaviour == null)
            {
                return;
            }
            Coroutines.Stop(behaviour, c => true);
            Coroutines.CancelInvoke(behaviour, null);
            if (behaviour.awoken)
            {
                if (behaviour.enabled && behaviour.gameObject.activeInHierarchy)
                {
                    Send(behaviour, "OnDisable");
                }
                Send(behaviour, "OnDestroy");
            }
            Behaviours.Remove(behaviour);
        }

        internal static MethodInfo FindMessage(Type type, string methodName, int parameters)
        {
            MethodInfo found;
            if (messageCache.TryGetValue((type, methodName + "/" + parameters), out found))
            {
                return found;
            }
            for (var current = type; current != null && current != typeof(object); current = current.BaseType)
            {
                found = current.GetMethods(MessageFlags)
                    .FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length == parameters && !m.IsGenericMethodDefinition);
                if (found != null)
                {
                    break;
                }
            }
            messageCache[(type, methodName + "/" + parameters)] = found;
            return found;
        }

        internal static bool HasMessage(object target, string methodName)
        {
            return FindMessage(target.GetType(), methodName, 0) != null;
        }

        // Calls a parameterless message; a coroutine Start (IEnumerator) is started as Unity does.
        internal static bool Send(object target, string methodName)
        {
            var method = FindMessage(target.GetType(), methodName, 0);
            if (method == null)
            {
                return false;
            }
            var result = Call(target, method, null);
            var routine = result as IEnumerator;
            var behaviour = target as MonoBehaviour;
            // Any message that returns IEnumerator starts a coroutine in this stub, unlike Unity,
            // which refuses this for messages such as Update.
            if (routine != null && behaviour != null && behaviour.IsAlive)
            {
                Coroutines.Start(behaviour, routine, methodName);
            }
            return true;
        }

        internal static bool SendMessage(MonoBehaviour target, string methodName, object value)
        {
            var method = FindMessage(target.GetType(), methodName, 1);
            if (method != null)
            {
                Call(target, method, new[] { value });
                return true;
            }
            method = FindMessage(target.GetType(), methodName, 0);
            if (method != null)
            {
                Call(target, method, null);
                return true;
            }
            return false;
        }

        internal static IEnumerator CallForRoutine(MonoBehaviour target, string methodName, object value)
        {
            var method = value == null ? FindMessage(target.GetType(), methodName, 0) : null;
            method = method ?? FindMessage(target.GetType(), methodName, 1);
            if (method == null)
            {
                return null;
            }
            return method.Invoke(target, method.GetParameters().Length == 0 ? null : new[] { value }) as IEnumerator;
        }

        private static object Call(object target, MethodInfo method, object[] arguments)
        {
            try
            {
                return method.Invoke(target, arguments);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e, target as Object);
                return null;
            }
        }
    }
}
