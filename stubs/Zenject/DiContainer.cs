// Stand-in for Zenject's DiContainer: a working dependency-injection container. It holds bindings
// (Bind, BindInstance, BindAllInterfaces...), resolves them (itself first, then its parent containers),
// creates objects (constructor injection, then [Inject] fields, properties and methods) and injects
// existing ones. Prefab instantiation is in Prefabs.cs, signals in Signals.cs, factories in Factories.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;

namespace Zenject
{
    public partial class DiContainer
    {
        private const int MaxInjectionDepth = 300;
        private const string NewCreationKey = "new";

        // The objects being built right now (outermost first): for circular-dependency checks and messages.
        private static readonly List<Type> objectGraph = new List<Type>();
        // The types whose constructor arguments are being resolved right now: a repeat is a constructor cycle.
        private static readonly List<Type> constructorStack = new List<Type>();

        private readonly DiContainer parentContainer;
        private readonly Dictionary<Type, List<BindInfo>> bindings = new Dictionary<Type, List<BindInfo>>();
        private readonly List<BindInfo> bindingOrder = new List<BindInfo>();
        private readonly Dictionary<(Type, object, object), object> singletons = new Dictionary<(Type, object, object), object>();

        public DiContainer() : this(null)
        {
        }

        public DiContainer(DiContainer parentContainer)
        {
            this.parentContainer = parentContainer;
        }

        internal DiContainer ParentContainer
        {
            get { return parentContainer; }
        }

        // A child container: it resolves from this one when it has no binding of its own, and makes its
        // GameObjects where this one does.
        public DiContainer CreateSubContainer()
        {
            var child = new DiContainer(this);
            child.DefaultParent = DefaultParent;
            child.ContextObject = ContextObject;
            return child;
        }

        // ---- Binding ----

        public ConcreteIdBinder Bind<TContract>()
        {
            return Bind(typeof(TContract));
        }

        public ConcreteIdBinder Bind(params Type[] contractTypes)
        {
            if (contractTypes == null || contractTypes.Length == 0 || contractTypes.Any(t => t == null))
            {
                throw new ZenjectException("Bind was called without contract types, or with a null one.");
            }
            return new ConcreteIdBinder(AddBinding(contractTypes));
        }

        // Binds every interface of T; without To, the concrete type is T.
        public ConcreteIdBinder BindAllInterfaces<T>()
        {
            var info = AddBinding(typeof(T).GetInterfaces());
            info.DefaultConcreteType = typeof(T);
            return new ConcreteIdBinder(info);
        }

        // Binds every interface of T and T itself; without To, the concrete type is T.
        public ConcreteIdBinder BindAllInterfacesAndSelf<T>()
        {
            var info = AddBinding(typeof(T).GetInterfaces().Concat(new[] { typeof(T) }));
            info.DefaultConcreteType = typeof(T);
            return new ConcreteIdBinder(info);
        }

        // Binds the instance to its compile-time type. The instance is not injected (call Inject for that).
        public IdScopeConditionCopyNonLazyBinder BindInstance<TContract>(TContract instance)
        {
            return BindInstance(instance, false);
        }

        public IdScopeConditionCopyNonLazyBinder BindInstance<TContract>(TContract instance, bool allowNull)
        {
            if (!allowNull && IsNull(instance))
            {
                throw new ZenjectException("BindInstance was given a null instance for type '" + InjectContext.TypeName(typeof(TContract)) + "'");
            }
            var info = AddBinding(new[] { typeof(TContract) });
            info.Creation = CreationKind.Instance;
            info.Instance = instance;
            return new IdScopeConditionCopyNonLazyBinder(info);
        }

        internal BindInfo AddBinding(IEnumerable<Type> contractTypes)
        {
            var info = new BindInfo { Container = this };
            foreach (var contract in contractTypes.Distinct())
            {
                info.ContractTypes.Add(contract);
                List<BindInfo> list;
                if (!bindings.TryGetValue(contract, out list))
                {
                    list = new List<BindInfo>();
                    bindings[contract] = list;
                }
                list.Add(info);
            }
            bindingOrder.Add(info);
            return info;
        }

        // ---- Resolving ----

        public TContract Resolve<TContract>()
        {
            return (TContract)Resolve(typeof(TContract));
        }

        public object Resolve(Type contractType)
        {
            bool found;
            return ResolveDependency(DirectContext(contractType, false), out found);
        }

        // Every object bound to the contract, in this container and its parents (this one's first).
        public List<TContract> ResolveAll<TContract>()
        {
            return ResolveAllMatches(DirectContext(typeof(TContract), true)).Cast<TContract>().ToList();
        }

        private InjectContext DirectContext(Type contractType, bool optional)
        {
            if (contractType == null)
            {
                throw new ZenjectException("Resolve was given a null type.");
            }
            return new InjectContext { Container = this, MemberType = contractType, Optional = optional };
        }

        internal object ResolveDependency(InjectContext context, out bool found)
        {
            found = true;
            if (context.MemberType == typeof(DiContainer) && context.Identifier == null)
            {
                return context.Container;
            }
            var matches = FindMatches(context, context.MemberType);
            if (matches.Count == 0)
            {
                Type elementType;
                if (IsList(context.MemberType, out elementType))
                {
                    var elementContext = new InjectContext
                    {
                        Container = context.Container,
                        MemberType = elementType,
                        Identifier = context.Identifier,
                        Optional = true,
                        ObjectType = context.ObjectType,
                        MemberName = context.MemberName
                    };
                    var list = (IList)Activator.CreateInstance(context.MemberType);
                    foreach (var item in ResolveAllMatches(elementContext))
                    {
                        list.Add(item);
                    }
                    return list;
                }
                found = false;
                if (context.Optional)
                {
                    return null;
                }
                throw new ZenjectException("Unable to resolve " + context.Describe()
                    + ": no binding matches it in the container or its parents." + GraphText());
            }
            var match = PickUnique(matches, context);
            return match.Info.Container.GetInstance(match.Info, context.MemberType);
        }

        private List<object> ResolveAllMatches(InjectContext context)
        {
            return FindMatches(context, context.MemberType)
                .Select(m => m.Info.Container.GetInstance(m.Info, context.MemberType))
                .ToList();
        }

        private struct Match
        {
            internal BindInfo Info;
            internal int Depth;
        }

        private static List<Match> FindMatches(InjectContext context, Type contract)
        {
            var matches = new List<Match>();
            var depth = 0;
            for (var container = context.Container; container != null; container = container.parentContainer, depth++)
            {
                List<BindInfo> list;
                if (!container.bindings.TryGetValue(contract, out list))
                {
                    continue;
                }
                foreach (var info in list)
                {
                    if (Equals(info.Identifier, context.Identifier) && info.ConditionHolds(context))
                    {
                        matches.Add(new Match { Info = info, Depth = depth });
                    }
                }
            }
            return matches;
        }

        // As Zenject: the closest container's bindings win; among several there, one with a condition
        // (WhenInjectedInto) wins over unconditional ones; otherwise the request is ambiguous.
        private static Match PickUnique(List<Match> matches, InjectContext context)
        {
            var minDepth = matches.Min(m => m.Depth);
            var closest = matches.Where(m => m.Depth == minDepth).ToList();
            if (closest.Count == 1)
            {
                return closest[0];
            }
            var conditional = closest.Where(m => m.Info.WhenInjectedIntoTypes.Count > 0).ToList();
            if (conditional.Count == 1)
            {
                return conditional[0];
            }
            throw new ZenjectException("Found multiple matches when only one was expected for " + context.Describe()
                + ": " + string.Join("; ", closest.Select(m => m.Info.Describe())) + GraphText());
        }

        private static bool IsList(Type type, out Type elementType)
        {
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                elementType = type.GetGenericArguments()[0];
                return true;
            }
            elementType = null;
            return false;
        }

        // The unconditional, Id-less bindings of this container only (what a context's kernel runs).
        internal List<T> ResolveAllLocal<T>()
        {
            var results = new List<T>();
            List<BindInfo> list;
            if (bindings.TryGetValue(typeof(T), out list))
            {
                foreach (var info in list.ToList())
                {
                    if (info.Identifier == null && info.WhenInjectedIntoTypes.Count == 0)
                    {
                        results.Add((T)GetInstance(info, typeof(T)));
                    }
                }
            }
            return results;
        }

        // Makes the objects of the NonLazy bindings (in binding order).
        internal void ResolveNonLazy()
        {
            foreach (var info in bindingOrder.ToList())
            {
                if (!info.NonLazy)
                {
                    continue;
                }
                foreach (var contract in info.ContractTypes)
                {
                    GetInstance(info, contract);
                }
            }
        }

        // ---- Providing bound objects ----

        internal object GetInstance(BindInfo info, Type contract)
        {
            if (info.Creation == CreationKind.Instance)
            {
                return info.Instance;
            }
            var concrete = info.ConcreteTypeFor(contract);
            object existing;
            switch (info.Scope)
            {
                case ScopeKind.Single:
                    var key = (concrete, CreationKey(info), info.ConcreteIdentifier);
                    if (singletons.TryGetValue(key, out existing))
                    {
                        return existing;
                    }
                    return Create(info, concrete, created => singletons[key] = created);
                case ScopeKind.Cached:
                    if (info.CachedInstances.TryGetValue(concrete, out existing))
                    {
                        return existing;
                    }
                    return Create(info, concrete, created => info.CachedInstances[concrete] = created);
                default:
                    return Create(info, concrete, null);
            }
        }

        // What makes two AsSingle bindings of one concrete type share their object: the same way of making it.
        private static object CreationKey(BindInfo info)
        {
            switch (info.Creation)
            {
                case CreationKind.Prefab:
                    return PrefabKey(info.Prefab);
                case CreationKind.PrefabResource:
                    return "resource:" + info.ResourcePath;
                case CreationKind.Custom:
                    return info;
                default:
                    return NewCreationKey;
            }
        }

        // Makes the object; register is called as soon as it exists (before its members are injected),
        // so that field and method dependencies that lead back to it get the same object.
        private object Create(BindInfo info, Type concrete, Action<object> register)
        {
            switch (info.Creation)
            {
                case CreationKind.Prefab:
                case CreationKind.PrefabResource:
                    return CreateFromPrefab(info, concrete, register);
                case CreationKind.Custom:
                    var made = info.CustomCreator(this, concrete);
                    register?.Invoke(made);
                    return made;
                default:
                    if (typeof(Component).IsAssignableFrom(concrete) || concrete == typeof(GameObject))
                    {
                        throw new ZenjectException("Cannot create '" + InjectContext.TypeName(concrete) + "' with new for " + info.Describe()
                            + ": a component or GameObject must come from a prefab (FromPrefab / FromPrefabResource)." + GraphText());
                    }
                    return InstantiateExplicit(concrete, null, register);
            }
        }

        // ---- Instantiating and injecting ----

        public T Instantiate<T>()
        {
            return (T)Instantiate(typeof(T), null);
        }

        public T Instantiate<T>(IEnumerable<object> extraArgs)
        {
            return (T)Instantiate(typeof(T), extraArgs);
        }

        public object Instantiate(Type concreteType)
        {
            return Instantiate(concreteType, null);
        }

        // A new object of the type, injected; extra arguments fill the dependencies of their type first.
        public object Instantiate(Type concreteType, IEnumerable<object> extraArgs)
        {
            if (concreteType == null)
            {
                throw new ZenjectException("Instantiate was given a null type.");
            }
            if (typeof(Component).IsAssignableFrom(concreteType) || concreteType == typeof(GameObject))
            {
                throw new ZenjectException("Cannot use Instantiate to create '" + InjectContext.TypeName(concreteType)
                    + "': use InstantiateComponent or InstantiatePrefab for components.");
            }
            return InstantiateExplicit(concreteType, TypeValuePair.FromObjects(extraArgs), null);
        }

        // Adds a component of the type to the GameObject and injects it.
        public Component InstantiateComponent(Type componentType, GameObject gameObject)
        {
            if (componentType == null || !typeof(Component).IsAssignableFrom(componentType))
            {
                throw new ZenjectException("InstantiateComponent needs a component type, got '" + InjectContext.TypeName(componentType) + "'");
            }
            if (gameObject == null)
            {
                throw new ZenjectException("InstantiateComponent was given a null GameObject for '" + InjectContext.TypeName(componentType) + "'");
            }
            var component = gameObject.AddComponent(componentType);
            InjectExplicit(component, null);
            return component;
        }

        // Injects the [Inject] fields, properties and methods of an existing object.
        public void Inject(object injectable)
        {
            if (IsNull(injectable))
            {
                throw new ZenjectException("Inject was given a null object.");
            }
            InjectExplicit(injectable, null);
        }

        // Injects every MonoBehaviour of the GameObject and its children (inactive ones included).
        public void InjectGameObject(GameObject gameObject)
        {
            if (gameObject == null)
            {
                throw new ZenjectException("InjectGameObject was given a null GameObject.");
            }
            foreach (var behaviour in InjectableBehaviours(gameObject))
            {
                InjectExplicit(behaviour, null);
            }
        }

        internal object InstantiateExplicit(Type concrete, List<TypeValuePair> args, Action<object> register)
        {
            if (concrete.IsAbstract || concrete.IsInterface || concrete.ContainsGenericParameters)
            {
                throw new ZenjectException("Cannot instantiate '" + InjectContext.TypeName(concrete)
                    + "': it is an interface or abstract type (bind it with To<ConcreteType>())." + GraphText());
            }
            args = args == null ? new List<TypeValuePair>() : new List<TypeValuePair>(args);
            EnterObject(concrete);
            try
            {
                object created;
                if (typeof(ScriptableObject).IsAssignableFrom(concrete))
                {
                    created = ScriptableObject.CreateInstance(concrete);
                }
                else
                {
                    var typeInfo = TypeAnalyzer.GetInfo(concrete);
                    if (typeInfo.Constructor == null && !concrete.IsValueType)
                    {
                        throw new ZenjectException(typeInfo.ConstructorError ?? ("Cannot instantiate '" + InjectContext.TypeName(concrete) + "'."));
                    }
                    if (typeInfo.Constructor == null)
                    {
                        created = Activator.CreateInstance(concrete);
                    }
                    else
                    {
                        if (constructorStack.Contains(concrete))
                        {
                            throw new ZenjectException("Circular dependency found through constructors while building '"
                                + InjectContext.TypeName(concrete) + "'." + GraphText());
                        }
                        constructorStack.Add(concrete);
                        object[] values;
                        try
                        {
                            values = typeInfo.ConstructorParameters.Select(p => ResolveInjectable(p, concrete, args)).ToArray();
                        }
                        finally
                        {
                            constructorStack.RemoveAt(constructorStack.Count - 1);
                        }
                        created = Invoke(() => typeInfo.Constructor.Invoke(values));
                    }
                }
                register?.Invoke(created);
                InjectMembers(created, args);
                CheckArgumentsUsed(args, concrete);
                return created;
            }
            finally
            {
                ExitObject();
            }
        }

        internal void InjectExplicit(object injectable, List<TypeValuePair> args)
        {
            args = args == null ? new List<TypeValuePair>() : new List<TypeValuePair>(args);
            EnterObject(injectable.GetType());
            try
            {
                InjectMembers(injectable, args);
                CheckArgumentsUsed(args, injectable.GetType());
            }
            finally
            {
                ExitObject();
            }
        }

        private void InjectMembers(object injectable, List<TypeValuePair> args)
        {
            var type = injectable.GetType();
            var typeInfo = TypeAnalyzer.GetInfo(type);
            if (!typeInfo.HasMembers)
            {
                return;
            }
            foreach (var field in typeInfo.Fields)
            {
                bool found;
                var value = ResolveInjectable(field.Info, type, args, out found);
                if (found)
                {
                    field.Field.SetValue(injectable, value);
                }
            }
            foreach (var property in typeInfo.Properties)
            {
                bool found;
                var value = ResolveInjectable(property.Info, type, args, out found);
                if (!found)
                {
                    continue;
                }
                if (property.BackingField != null)
                {
                    property.BackingField.SetValue(injectable, value);
                }
                else
                {
                    property.Property.SetValue(injectable, value);
                }
            }
            foreach (var method in typeInfo.Methods)
            {
                var values = method.Parameters.Select(p => ResolveInjectable(p, type, args)).ToArray();
                Invoke(() => method.Method.Invoke(injectable, values));
            }
        }

        private object ResolveInjectable(InjectableInfo info, Type objectType, List<TypeValuePair> args)
        {
            bool found;
            var value = ResolveInjectable(info, objectType, args, out found);
            if (found)
            {
                return value;
            }
            if (info.HasDefaultValue && !(info.DefaultValue is DBNull))
            {
                return info.DefaultValue;
            }
            return info.MemberType.IsValueType ? Activator.CreateInstance(info.MemberType) : null;
        }

        private object ResolveInjectable(InjectableInfo info, Type objectType, List<TypeValuePair> args, out bool found)
        {
            object value;
            if (TypeValuePair.TryPop(args, info.MemberType, out value))
            {
                found = true;
                return value;
            }
            var context = new InjectContext
            {
                Container = this,
                MemberType = info.MemberType,
                Identifier = info.Identifier,
                Optional = info.Optional,
                ObjectType = objectType,
                MemberName = info.MemberName
            };
            return ResolveDependency(context, out found);
        }

        private static void CheckArgumentsUsed(List<TypeValuePair> args, Type type)
        {
            if (args.Count > 0)
            {
                throw new ZenjectException("Passed unnecessary arguments when injecting into '" + InjectContext.TypeName(type)
                    + "': " + string.Join(", ", args.Select(a => InjectContext.TypeName(a.Type))) + GraphText());
            }
        }

        private static object Invoke(Func<object> call)
        {
            try
            {
                return call();
            }
            catch (TargetInvocationException e) when (e.InnerException != null)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }

        private static void EnterObject(Type type)
        {
            if (objectGraph.Count >= MaxInjectionDepth)
            {
                throw new ZenjectException("Circular dependency: more than " + MaxInjectionDepth + " objects are being built one inside another."
                    + " Last ones: " + string.Join(" -> ", objectGraph.Skip(objectGraph.Count - 6).Select(InjectContext.TypeName)));
            }
            objectGraph.Add(type);
        }

        private static void ExitObject()
        {
            objectGraph.RemoveAt(objectGraph.Count - 1);
        }

        private static string GraphText()
        {
            if (objectGraph.Count == 0)
            {
                return string.Empty;
            }
            return " Object graph: " + string.Join(" -> ", objectGraph.Select(InjectContext.TypeName));
        }

        internal static bool IsNull(object value)
        {
            var unityObject = value as UnityEngine.Object;
            return value == null || (!ReferenceEquals(unityObject, null) && unityObject == null);
        }
    }
}
