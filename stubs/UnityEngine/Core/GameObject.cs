// Stand-in for UnityEngine.GameObject (Unity engine): a named, tagged, layered holder of components
// in a transform hierarchy; activating it runs its components' Awake and OnEnable as Unity does.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal static readonly List<GameObject> AllGameObjects = new List<GameObject>();

        internal readonly List<Component> components = new List<Component>();
        internal bool isAsset;
        internal bool suspendLifecycle;
        internal Scene sceneValue;
        private bool activeSelfValue = true;
        private Transform transformValue;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            this.name = name;
            isAsset = UnityHost.CreatingAssets;
            sceneValue = isAsset ? default(Scene) : SceneManager.GetActiveScene();
            AllGameObjects.Add(this);
            transformValue = new Transform();
            transformValue.gameObjectValue = this;
            components.Add(transformValue);
            UnityHost.HoldIfBuildingScene(this);
        }

        public GameObject(string name, params Type[] components) : this(name)
        {
            foreach (var type in components)
            {
                AddComponent(type);
            }
        }

        public Transform transform
        {
            get { return transformValue; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        /// <summary>
        /// Any value is kept in this stub, while Unity accepts only layers 0 to 31 and logs an
        /// error for any other.
        /// </summary>
        public int layer { get; set; }

        /// <summary>
        /// The setter here takes any string, while Unity throws a UnityException for a tag that is
        /// not defined in its tag manager.
        /// </summary>
        public string tag { get; set; } = "Untagged";

        public bool isStatic { get; set; }

        public Scene scene
        {
            get { return transformValue.root.gameObject.sceneValue; }
        }

        public bool activeSelf
        {
            get { return activeSelfValue; }
        }

        public bool activeInHierarchy
        {
            get
            {
                if (!activeSelfValue || destroyed || destroying)
                {
                    return false;
                }
                var parent = transformValue.parent;
                return parent == null || parent.gameObject.activeInHierarchy;
            }
        }

        public bool CompareTag(string tag)
        {
            // A plain string comparison in this stub: a tag that is not defined just gives false,
            // whereas Unity reports an undefined tag as an error.
            return this.tag == tag;
        }

        public void SetActive(bool value)
        {
            if (activeSelfValue == value)
            {
                return;
            }
            var wasActive = activeInHierarchy;
            if (!value && wasActive)
            {
                Lifecycle.HierarchyDeactivating(this);
            }
            activeSelfValue = value;
            if (value && activeInHierarchy)
            {
                Lifecycle.HierarchyActivated(this);
            }
        }

        internal void ActivateCreatedHierarchy()
        {
            foreach (var gameObject in Lifecycle.Hierarchy(this))
            {
                gameObject.suspendLifecycle = false;
            }
            if (activeInHierarchy)
            {
                Lifecycle.HierarchyActivated(this);
            }
        }

        internal void MoveToScene(Scene scene)
        {
            foreach (var gameObject in Lifecycle.Hierarchy(this))
            {
                gameObject.sceneValue = scene;
            }
        }

        internal bool RunsLifecycle
        {
            get { return !isAsset && !suspendLifecycle && !destroyed; }
        }

        // ---- Components ----

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        private readonly HashSet<Type> addingComponents = new HashSet<Type>();

        public Component AddComponent(Type componentType)
        {
            if (typeof(Transform).IsAssignableFrom(componentType))
            {
                if (componentType.IsInstanceOfType(transformValue))
                {
                    return transformValue;
                }
                ReplaceTransform((Transform)Activator.CreateInstance(componentType, true));
                return transformValue;
            }
            // Components that require each other (A requires B, B requires A) are each added once.
            addingComponents.Add(componentType);
            try
            {
                foreach (RequireComponent require in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                {
                    foreach (var required in new[] { require.m_Type0, require.m_Type1, require.m_Type2 })
                    {
                        if (required != null && !required.IsAbstract && GetComponent(required) == null && !addingComponents.Contains(required))
                        {
                            AddComponent(required);
                        }
                    }
                }
            }
            finally
            {
                addingComponents.Remove(componentType);
            }
            // No DisallowMultipleComponent check is made, so a second copy of such a component is
            // added like any other; Unity refuses that addition, logs an error and returns null.
            var component = NewComponent(componentType);
            ObjectCloner.FillSerializedDefaults(component);
            AttachComponent(component);
            if (RunsLifecycle && activeInHierarchy)
            {
                Lifecycle.ComponentActivated(component);
            }
            return component;
        }

        // As Unity makes a script: by its parameterless constructor; a script that declares none (only constructors with
        // parameters, which Unity never calls) is made without one, its bases' constructors run.
        internal static Component NewComponent(Type componentType)
        {
            const System.Reflection.BindingFlags flags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic;
            if (componentType.GetConstructor(flags, null, Type.EmptyTypes, null) != null)
            {
                return (Component)Activator.CreateInstance(componentType, true);
            }
            var component = (Component)System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(componentType);
            var type = componentType.BaseType;
            while (type.GetConstructor(flags, null, Type.EmptyTypes, null) == null)
            {
                type = type.BaseType;
            }
            type.GetConstructor(flags, null, Type.EmptyTypes, null).Invoke(component, null);
            return component;
        }

        internal void AttachComponent(Component component)
        {
            component.gameObjectValue = this;
            components.Add(component);
        }

        private void ReplaceTransform(Transform replacement)
        {
            var old = transformValue;
            replacement.gameObjectValue = this;
            replacement.CopyFrom(old);
            components[components.IndexOf(old)] = replacement;
            transformValue = replacement;
            old.destroyed = true;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault(c => ((Component)(object)c).IsAlive);
        }

        public Component GetComponent(Type type)
        {
            return components.FirstOrDefault(c => c.IsAlive && type.IsInstanceOfType(c));
        }

        public Component GetComponent(string type)
        {
            return components.FirstOrDefault(c => c.IsAlive && (c.GetType().Name == type || c.GetType().FullName == type));
        }

        public bool TryGetComponent<T>(out T component)
        {
            component = GetComponent<T>();
            return component != null;
        }

        public T[] GetComponents<T>()
        {
            return components.Where(c => c.IsAlive).OfType<T>().ToArray();
        }

        public void GetComponents<T>(List<T> results)
        {
            results.Clear();
            results.AddRange(GetComponents<T>());
        }

        public Component[] GetComponents(Type type)
        {
            return components.Where(c => c.IsAlive && type.IsInstanceOfType(c)).ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentInChildren<T>(false);
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            return GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        }

        public Component GetComponentInChildren(Type type)
        {
            return GetComponentInChildren(type, false);
        }

        public Component GetComponentInChildren(Type type, bool includeInactive)
        {
            return GetComponentsInChildren(type, includeInactive).FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return Lifecycle.Hierarchy(this)
                .Where(g => includeInactive || g.activeInHierarchy)
                .SelectMany(g => g.GetComponents<T>())
                .ToArray();
        }

        public void GetComponentsInChildren<T>(List<T> results)
        {
            GetComponentsInChildren(false, results);
        }

        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results)
        {
            results.Clear();
            results.AddRange(GetComponentsInChildren<T>(includeInactive));
        }

        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
        {
            return Lifecycle.Hierarchy(this)
                .Where(g => includeInactive || g.activeInHierarchy)
                .SelectMany(g => g.GetComponents(type))
                .ToArray();
        }

        public T GetComponentInParent<T>()
        {
            return GetComponentInParent<T>(false);
        }

        public T GetComponentInParent<T>(bool includeInactive)
        {
            return GetComponentsInParent<T>(includeInactive).FirstOrDefault();
        }

        public Component GetComponentInParent(Type type)
        {
            return GetComponentsInParent(type, false).FirstOrDefault();
        }

        public T[] GetComponentsInParent<T>()
        {
            return GetComponentsInParent<T>(false);
        }

        public T[] GetComponentsInParent<T>(bool includeInactive)
        {
            var results = new List<T>();
            for (var current = transformValue; current != null; current = current.parent)
            {
                if (includeInactive || current.gameObject.activeInHierarchy)
                {
                    results.AddRange(current.gameObject.GetComponents<T>());
                }
            }
            return results.ToArray();
        }

        public Component[] GetComponentsInParent(Type type, bool includeInactive = false)
        {
            var results = new List<Component>();
            for (var current = transformValue; current != null; current = current.parent)
            {
                if (includeInactive || current.gameObject.activeInHierarchy)
                {
                    results.AddRange(current.gameObject.GetComponents(type));
                }
            }
            return results.ToArray();
        }

        // ---- Messages ----

        public void SendMessage(string methodName)
        {
            SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, object value)
        {
            SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            var received = false;
            foreach (var behaviour in components.OfType<MonoBehaviour>().ToList())
            {
                received |= Lifecycle.SendMessage(behaviour, methodName, value);
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }

        public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            foreach (var gameObject in Lifecycle.Hierarchy(this).Where(g => g.activeInHierarchy).ToList())
            {
                // The options argument is ignored here and each object is sent
                // DontRequireReceiver, so no error is ever logged; in Unity, RequireReceiver logs
                // an error when no object handles the message.
                gameObject.SendMessage(methodName, parameter, SendMessageOptions.DontRequireReceiver);
            }
        }

        // ---- Find ----

        public static GameObject Find(string name)
        {
            if (name.Contains("/"))
            {
                var path = name.TrimStart('/');
                var rootName = path.Split('/')[0];
                var rest = path.Substring(rootName.Length).TrimStart('/');
                foreach (var root in AllGameObjects.Where(g => g.LiveInScene && g.activeInHierarchy && g.transform.parent == null && g.name == rootName))
                {
                    var found = rest.Length == 0 ? root.transform : root.transform.Find(rest);
                    if (found != null && found.gameObject.activeInHierarchy)
                    {
                        return found.gameObject;
                    }
                }
                return null;
            }
            return AllGameObjects.FirstOrDefault(g => g.LiveInScene && g.activeInHierarchy && g.name == name);
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            return FindGameObjectsWithTag(tag).FirstOrDefault();
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            // A tag that is not defined gives an empty array here (and null from
            // FindGameObjectWithTag), unlike Unity, which throws a UnityException.
            return AllGameObjects.Where(g => g.LiveInScene && g.activeInHierarchy && g.tag == tag).ToArray();
        }

        internal bool LiveInScene
        {
            get { return IsAlive && !isAsset; }
        }

        private bool destroying;

        internal override void DestroyNow()
        {
            if (destroyed)
            {
                return;
            }
            if (RunsLifecycle && activeInHierarchy)
            {
                Lifecycle.HierarchyDeactivating(this);
            }
            // As Unity does, the hierarchy is inactive once its OnDisable ran (its components' and children's
            // destruction sends no second one).
            destroying = true;
            // As Unity does, the object's own components are destroyed (OnDestroy) before its children's.
            foreach (var component in components.ToList())
            {
                if (component != transformValue)
                {
                    component.DestroyNow();
                }
            }
            foreach (Transform child in transformValue.Children.ToList())
            {
                child.gameObject.DestroyNow();
            }
            transformValue.DetachFromParent();
            transformValue.destroyed = true;
            AllGameObjects.Remove(this);
            destroyed = true;
        }
    }

    public enum SendMessageOptions
    {
        RequireReceiver = 0,
        DontRequireReceiver = 1
    }

    public enum PrimitiveType
    {
        Sphere = 0,
        Capsule = 1,
        Cylinder = 2,
        Cube = 3,
        Plane = 4,
        Quad = 5
    }
}
