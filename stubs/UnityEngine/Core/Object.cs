// Stand-in for UnityEngine.Object (Unity engine): the base of every engine object, with Unity's
// "destroyed objects compare equal to null", Instantiate (a clone of the serialized fields) and Destroy.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    [Flags]
    public enum HideFlags
    {
        None = 0,
        HideInHierarchy = 1,
        HideInInspector = 2,
        DontSaveInEditor = 4,
        NotEditable = 8,
        DontSaveInBuild = 16,
        DontUnloadUnusedAsset = 32,
        DontSave = 52,
        HideAndDontSave = 61
    }

    public class Object
    {
        private static int nextInstanceId = 1;

        private readonly int instanceId;
        private string objectName;
        internal bool destroyed;

        public Object()
        {
            instanceId = nextInstanceId++;
        }

        public virtual string name
        {
            // The name is returned even after the object is destroyed; Unity throws a
            // MissingReferenceException when a destroyed object's name is read.
            get { return objectName; }
            set { objectName = value; }
        }

        public HideFlags hideFlags { get; set; }

        public int GetInstanceID()
        {
            return instanceId;
        }

        internal bool IsAlive
        {
            get { return !destroyed; }
        }

        public override string ToString()
        {
            return (name ?? string.Empty) + " (" + GetType().FullName + ")";
        }

        public override bool Equals(object other)
        {
            var otherObject = other as Object;
            if (otherObject == null && other != null && !(other is Object))
            {
                return false;
            }
            return CompareObjects(this, otherObject);
        }

        public override int GetHashCode()
        {
            return instanceId;
        }

        private static bool CompareObjects(Object lhs, Object rhs)
        {
            var lhsNull = ReferenceEquals(lhs, null) || !lhs.IsAlive;
            var rhsNull = ReferenceEquals(rhs, null) || !rhs.IsAlive;
            if (lhsNull || rhsNull)
            {
                return lhsNull && rhsNull;
            }
            return ReferenceEquals(lhs, rhs);
        }

        public static bool operator ==(Object x, Object y)
        {
            return CompareObjects(x, y);
        }

        public static bool operator !=(Object x, Object y)
        {
            return !CompareObjects(x, y);
        }

        public static implicit operator bool(Object exists)
        {
            return !CompareObjects(exists, null);
        }

        // ---- Destroy ----

        public static void Destroy(Object obj)
        {
            Destroy(obj, 0f);
        }

        public static void Destroy(Object obj, float t)
        {
            if (obj == null)
            {
                return;
            }
            UnityHost.ScheduleDestroy(obj, t);
        }

        public static void DestroyImmediate(Object obj)
        {
            DestroyImmediate(obj, false);
        }

        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
        {
            if (obj == null)
            {
                return;
            }
            // allowDestroyingAssets is ignored and any object is destroyed, unlike Unity, which
            // refuses to destroy an asset unless it is true and logs an error.
            obj.DestroyNow();
        }

        internal virtual void DestroyNow()
        {
            destroyed = true;
        }

        public static void DontDestroyOnLoad(Object target)
        {
            var gameObject = target as GameObject ?? (target as Component)?.gameObject;
            if (gameObject != null)
            {
                // The root of whatever object is passed is moved to the DontDestroyOnLoad scene,
                // while Unity only accepts a root GameObject or a component on one and just logs a
                // warning otherwise.
                gameObject.transform.root.gameObject.MoveToScene(SceneManagement.SceneManager.DontDestroyOnLoadScene);
            }
        }

        // ---- Find ----

        public static T FindObjectOfType<T>() where T : Object
        {
            return (T)FindObjectOfType(typeof(T));
        }

        public static T FindObjectOfType<T>(bool includeInactive) where T : Object
        {
            return (T)FindObjectOfType(typeof(T), includeInactive);
        }

        public static Object FindObjectOfType(Type type)
        {
            return FindObjectOfType(type, false);
        }

        public static Object FindObjectOfType(Type type, bool includeInactive)
        {
            return FindObjectsOfType(type, includeInactive).FirstOrDefault();
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
        }

        public static T[] FindObjectsOfType<T>(bool includeInactive) where T : Object
        {
            return FindObjectsOfType(typeof(T), includeInactive).Cast<T>().ToArray();
        }

        public static Object[] FindObjectsOfType(Type type)
        {
            return FindObjectsOfType(type, false);
        }

        // As in Unity, the array's element type is the type asked for (callers cast it: "as T[]").
        public static Object[] FindObjectsOfType(Type type, bool includeInactive)
        {
            var found = FindLoaded(type, includeInactive, false).ToList();
            var array = (Object[])Array.CreateInstance(type, found.Count);
            found.CopyTo(array);
            return array;
        }

        internal static IEnumerable<Object> FindLoaded(Type type, bool includeInactive, bool includeAssets)
        {
            foreach (var gameObject in GameObject.AllGameObjects.ToList())
            {
                if (!gameObject.IsAlive || (gameObject.isAsset && !includeAssets))
                {
                    continue;
                }
                if (!includeInactive && !gameObject.activeInHierarchy)
                {
                    continue;
                }
                if (type.IsInstanceOfType(gameObject))
                {
                    yield return gameObject;
                    continue;
                }
                foreach (var component in gameObject.components.ToList())
                {
                    if (component.IsAlive && type.IsInstanceOfType(component))
                    {
                        yield return component;
                    }
                }
            }
            foreach (var scriptable in ScriptableObject.AllInstances.ToList())
            {
                if (scriptable.IsAlive && type.IsInstanceOfType(scriptable))
                {
                    yield return scriptable;
                }
            }
        }

        // ---- Instantiate ----

        public static Object Instantiate(Object original)
        {
            return Clone(original, null, false, null, null);
        }

        public static Object Instantiate(Object original, Transform parent)
        {
            return Clone(original, parent, false, null, null);
        }

        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace)
        {
            return Clone(original, parent, instantiateInWorldSpace, null, null);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return Clone(original, null, true, position, rotation);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent)
        {
            return Clone(original, parent, true, position, rotation);
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Clone(original, null, false, null, null);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)Clone(original, parent, false, null, null);
        }

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            return (T)Clone(original, parent, worldPositionStays, null, null);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Clone(original, null, true, position, rotation);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            return (T)Clone(original, parent, true, position, rotation);
        }

        private static Object Clone(Object original, Transform parent, bool worldPositionStays, Vector3? position, Quaternion? rotation)
        {
            if (original == null)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            var sourceObject = original as GameObject ?? (original as Component)?.gameObject;
            if (sourceObject == null)
            {
                var copy = ObjectCloner.CloneStandalone(original);
                copy.name = original.name + "(Clone)";
                return copy;
            }

            var map = ObjectCloner.CloneHierarchy(sourceObject);
            var clone = (GameObject)map[sourceObject];
            clone.name = sourceObject.name + "(Clone)";
            var keepsLocal = parent != null && !worldPositionStays && !position.HasValue;
            if (!keepsLocal && sourceObject.transform.parent != null)
            {
                clone.transform.SetPositionAndRotation(sourceObject.transform.position, sourceObject.transform.rotation);
                clone.transform.localScale = sourceObject.transform.lossyScale;
            }
            if (parent != null)
            {
                clone.transform.SetParent(parent, !keepsLocal);
            }
            if (position.HasValue)
            {
                clone.transform.position = position.Value;
                clone.transform.rotation = rotation.Value;
            }
            clone.ActivateCreatedHierarchy();
            return original is GameObject ? clone : map[original];
        }
    }
}
