// Stand-in for Zenject's prefab handling in DiContainer (InstantiatePrefab, FromPrefab providers,
// transform groups): as Zenject does with Unity's API, the prefab is deactivated while it is cloned, every
// MonoBehaviour of the clone is injected, then the clone is activated, so Awake/OnEnable run after injection.
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Zenject
{
    public partial class DiContainer
    {
        private readonly Dictionary<(object, object), GameObject> prefabSingletons = new Dictionary<(object, object), GameObject>();
        private Transform defaultParent;
        private bool hasDefaultParent;

        // Where the container puts the GameObjects it makes (null: the scene root). A ProjectContext's
        // container puts them under the ProjectContext, so they live as long as it does.
        internal Transform DefaultParent
        {
            get { return hasDefaultParent ? defaultParent : null; }
            set
            {
                defaultParent = value;
                hasDefaultParent = value != null;
            }
        }

        // The GameObject of the context that owns this container: root objects it makes share that
        // GameObject's DontDestroyOnLoad status.
        internal GameObject ContextObject { get; set; }

        public GameObject InstantiatePrefab(Object prefab)
        {
            Component target;
            return InstantiatePrefabExplicit(prefab, null, null, null, null, out target);
        }

        public GameObject InstantiatePrefabResource(string resourcePath)
        {
            return InstantiatePrefab(LoadPrefabResource(resourcePath));
        }

        private static GameObject LoadPrefabResource(string resourcePath)
        {
            var prefab = Resources.Load<GameObject>(resourcePath);
            if (prefab == null)
            {
                throw new ZenjectException("Could not find a prefab at Resources path '" + resourcePath + "'." + GraphText());
            }
            return prefab;
        }

        private static object PrefabKey(Object prefab)
        {
            var component = prefab as Component;
            return ReferenceEquals(component, null) ? (object)prefab : component.gameObject;
        }

        private object CreateFromPrefab(BindInfo info, Type concrete, Action<object> register)
        {
            var prefab = info.Creation == CreationKind.Prefab ? info.Prefab : LoadPrefabResource(info.ResourcePath);
            if (prefab == null)
            {
                throw new ZenjectException("FromPrefab was given a null prefab in " + info.Describe() + GraphText());
            }
            // AsSingle: one clone per prefab, shared by every AsSingle binding of that prefab in this
            // container, whatever component of it each one wants.
            var shareClone = info.Scope == ScopeKind.Single;
            var cloneKey = (CreationKey(info), info.ConcreteIdentifier);
            GameObject shared;
            if (shareClone && prefabSingletons.TryGetValue(cloneKey, out shared) && shared != null)
            {
                var existing = PickFromClone(shared, concrete, info);
                register?.Invoke(existing);
                return existing;
            }
            Component target;
            var clone = InstantiatePrefabExplicit(prefab, info.TransformGroup, null, null, created =>
            {
                if (shareClone)
                {
                    prefabSingletons[cloneKey] = created;
                }
                register?.Invoke(PickFromClone(created, concrete, info));
            }, out target);
            return PickFromClone(clone, concrete, info);
        }

        private static object PickFromClone(GameObject clone, Type concrete, BindInfo info)
        {
            if (concrete == typeof(GameObject) || concrete == typeof(Object))
            {
                return clone;
            }
            var component = clone.GetComponentInChildren(concrete, true);
            if (component == null)
            {
                throw new ZenjectException("Could not find a component of type '" + InjectContext.TypeName(concrete)
                    + "' in the prefab instance '" + clone.name + "' for " + info.Describe() + GraphText());
            }
            return component;
        }

        // Clones the prefab inactive, calls onCloned, injects every MonoBehaviour of the clone (the first
        // component of argsComponentType gets the extra arguments), then activates it if the prefab was active.
        internal GameObject InstantiatePrefabExplicit(Object prefab, string groupName, Type argsComponentType,
            List<TypeValuePair> args, Action<GameObject> onCloned, out Component argsTarget)
        {
            var prefabObject = prefab as GameObject;
            if (ReferenceEquals(prefabObject, null) && prefab is Component)
            {
                prefabObject = ((Component)prefab).gameObject;
            }
            if (prefabObject == null)
            {
                throw new ZenjectException("Cannot instantiate a null prefab." + GraphText());
            }
            var parent = groupName != null ? GetTransformGroup(groupName) : DefaultParent;
            var wasActive = prefabObject.activeSelf;
            if (wasActive)
            {
                prefabObject.SetActive(false);
            }
            GameObject clone;
            try
            {
                clone = Object.Instantiate(prefabObject, parent, false);
            }
            finally
            {
                if (wasActive)
                {
                    prefabObject.SetActive(true);
                }
            }
            if (parent == null)
            {
                ApplyContextScene(clone);
            }
            onCloned?.Invoke(clone);

            argsTarget = null;
            if (argsComponentType != null)
            {
                argsTarget = clone.GetComponentInChildren(argsComponentType, true);
                if (argsTarget == null)
                {
                    throw new ZenjectException("Could not find a component of type '" + InjectContext.TypeName(argsComponentType)
                        + "' in the prefab '" + prefabObject.name + "'." + GraphText());
                }
            }
            var targetInjected = false;
            foreach (var behaviour in InjectableBehaviours(clone))
            {
                if (ReferenceEquals(behaviour, argsTarget))
                {
                    InjectExplicit(behaviour, args);
                    targetInjected = true;
                }
                else
                {
                    InjectExplicit(behaviour, null);
                }
            }
            if (argsTarget != null && !targetInjected)
            {
                InjectExplicit(argsTarget, args);
            }
            if (wasActive)
            {
                clone.SetActive(true);
            }
            return clone;
        }

        // The MonoBehaviours of a hierarchy, inactive ones included, children before their parents (as Zenject).
        internal static List<MonoBehaviour> InjectableBehaviours(GameObject root)
        {
            var list = new List<MonoBehaviour>();
            CollectBehaviours(root, list);
            return list;
        }

        private static void CollectBehaviours(GameObject gameObject, List<MonoBehaviour> list)
        {
            var transform = gameObject.transform;
            for (var i = 0; i < transform.childCount; i++)
            {
                CollectBehaviours(transform.GetChild(i).gameObject, list);
            }
            foreach (var behaviour in gameObject.GetComponents<MonoBehaviour>())
            {
                if (behaviour != null && !(behaviour is ContextKernel))
                {
                    list.Add(behaviour);
                }
            }
        }

        // The GameObject named groupName under the default parent (or at the scene root), made if missing.
        private Transform GetTransformGroup(string groupName)
        {
            var parent = DefaultParent;
            if (parent == null)
            {
                var existing = GameObject.Find("/" + groupName);
                if (existing == null)
                {
                    existing = new GameObject(groupName);
                    ApplyContextScene(existing);
                }
                return existing.transform;
            }
            var child = parent.Find(groupName);
            if (child == null)
            {
                var group = new GameObject(groupName);
                group.transform.SetParent(parent, false);
                child = group.transform;
            }
            return child;
        }

        // A root object that the container makes goes to its context's scene, not the active one (Zenject parents it
        // under the context, then back to the root): that of a context kept with DontDestroyOnLoad is kept too.
        private void ApplyContextScene(GameObject root)
        {
            var context = ContextObject;
            if (context != null && root.transform.parent == null)
            {
                root.transform.SetParent(context.transform, false);
                root.transform.SetParent(null, false);
            }
        }
    }
}
