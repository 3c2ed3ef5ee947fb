// Stand-in for Zenject's fluent binding API (ConcreteIdBinder, FromBinder, ScopeBinder, ConditionBinder,
// NonLazyBinder, ...): each call of a Bind chain fills one BindInfo that the container reads when it
// resolves, so the chain may come in any order Zenject allows.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Zenject
{
    internal enum ScopeKind
    {
        Unset,
        Transient,
        Single,
        /// <summary>
        /// No binder method here sets Cached, while Zenject's ScopeBinder offers AsCached for it.
        /// </summary>
        Cached
    }

    internal enum CreationKind
    {
        New,
        Instance,
        Prefab,
        PrefabResource,
        Custom
    }

    // Everything one Bind... statement said.
    internal sealed class BindInfo
    {
        internal readonly List<Type> ContractTypes = new List<Type>();
        // The concrete type given by To; null means each contract is its own concrete type (ToSelf),
        // unless DefaultConcreteType is set (BindAllInterfaces<T> without To: T).
        internal Type ConcreteType;
        internal Type DefaultConcreteType;
        internal object Identifier;
        internal ScopeKind Scope = ScopeKind.Unset;
        internal object ConcreteIdentifier;
        internal CreationKind Creation = CreationKind.New;
        internal object Instance;
        internal UnityEngine.Object Prefab;
        internal string ResourcePath;
        internal string TransformGroup;
        // Custom creation (factories): makes the object for the given container.
        internal Func<DiContainer, Type, object> CustomCreator;
        internal readonly List<Type> WhenInjectedIntoTypes = new List<Type>();
        internal bool NonLazy;
        // AsCached: one object per binding and concrete type.
        internal readonly Dictionary<Type, object> CachedInstances = new Dictionary<Type, object>();
        internal DiContainer Container;

        internal Type ConcreteTypeFor(Type contract)
        {
            return ConcreteType ?? DefaultConcreteType ?? contract;
        }

        internal bool ConditionHolds(InjectContext context)
        {
            if (WhenInjectedIntoTypes.Count == 0)
            {
                return true;
            }
            return context.ObjectType != null && WhenInjectedIntoTypes.Any(t => t.IsAssignableFrom(context.ObjectType));
        }

        internal string Describe()
        {
            return "Bind<" + string.Join(", ", ContractTypes.Select(InjectContext.TypeName)) + ">"
                + (ConcreteType != null ? ".To<" + InjectContext.TypeName(ConcreteType) + ">" : string.Empty)
                + (Identifier != null ? ".WithId(" + Identifier + ")" : string.Empty);
        }
    }

    public class NonLazyBinder
    {
        internal readonly BindInfo Info;

        internal NonLazyBinder(BindInfo info)
        {
            Info = info;
        }

        // The bound object is made when the context starts, even if nothing asks for it.
        public void NonLazy()
        {
            Info.NonLazy = true;
        }
    }

    public class ConditionCopyNonLazyBinder : NonLazyBinder
    {
        internal ConditionCopyNonLazyBinder(BindInfo info) : base(info)
        {
        }

        // The binding only serves objects of type T (or derived from T) being injected.
        public NonLazyBinder WhenInjectedInto<T>()
        {
            return WhenInjectedInto(typeof(T));
        }

        public NonLazyBinder WhenInjectedInto(params Type[] targets)
        {
            foreach (var target in targets)
            {
                if (target == null)
                {
                    throw new ZenjectException("WhenInjectedInto was given a null type in " + Info.Describe());
                }
                Info.WhenInjectedIntoTypes.Add(target);
            }
            return this;
        }
    }

    public class ScopeConditionCopyNonLazyBinder : ConditionCopyNonLazyBinder
    {
        internal ScopeConditionCopyNonLazyBinder(BindInfo info) : base(info)
        {
        }

        // One object per concrete type and construction method in this container, shared by all its AsSingle bindings.
        public ConditionCopyNonLazyBinder AsSingle()
        {
            Info.Scope = ScopeKind.Single;
            return this;
        }

        // AsSingle with an identifier: bindings with different identifiers get different objects.
        public ConditionCopyNonLazyBinder AsSingle(object concreteIdentifier)
        {
            Info.Scope = ScopeKind.Single;
            Info.ConcreteIdentifier = concreteIdentifier;
            return this;
        }

        // A new object for every request.
        public ConditionCopyNonLazyBinder AsTransient()
        {
            Info.Scope = ScopeKind.Transient;
            return this;
        }
    }

    // After FromPrefab / FromPrefabResource: where the clone goes.
    public class TransformScopeConditionCopyNonLazyBinder : ScopeConditionCopyNonLazyBinder
    {
        internal TransformScopeConditionCopyNonLazyBinder(BindInfo info) : base(info)
        {
        }

        // Clones go under a child GameObject of that name (of the context, or at the scene root).
        public ScopeConditionCopyNonLazyBinder UnderTransformGroup(string groupName)
        {
            Info.TransformGroup = groupName;
            return this;
        }
    }

    public class FromBinder : ScopeConditionCopyNonLazyBinder
    {
        internal FromBinder(BindInfo info) : base(info)
        {
        }

        public ScopeConditionCopyNonLazyBinder FromInstance(object instance)
        {
            if (instance == null)
            {
                throw new ZenjectException("FromInstance was given null in " + Info.Describe());
            }
            foreach (var contract in Info.ContractTypes)
            {
                if (!contract.IsInstanceOfType(instance))
                {
                    throw new ZenjectException("Instance of type '" + InjectContext.TypeName(instance.GetType()) + "' does not derive from contract '" + InjectContext.TypeName(contract) + "'");
                }
            }
            Info.Creation = CreationKind.Instance;
            Info.Instance = instance;
            return this;
        }

        // The object is the component of the concrete type (or the GameObject itself, for a GameObject
        // contract) in a clone of the prefab, whose components are all injected before they wake.
        public TransformScopeConditionCopyNonLazyBinder FromPrefab(UnityEngine.Object prefab)
        {
            Info.Creation = CreationKind.Prefab;
            Info.Prefab = prefab;
            return new TransformScopeConditionCopyNonLazyBinder(Info);
        }

        // As FromPrefab, with the prefab found by Resources.Load(resourcePath).
        public TransformScopeConditionCopyNonLazyBinder FromPrefabResource(string resourcePath)
        {
            Info.Creation = CreationKind.PrefabResource;
            Info.ResourcePath = resourcePath;
            return new TransformScopeConditionCopyNonLazyBinder(Info);
        }
    }

    public class ConcreteBinder : FromBinder
    {
        internal ConcreteBinder(BindInfo info) : base(info)
        {
        }

        public FromBinder To<TConcrete>()
        {
            return To(typeof(TConcrete));
        }

        public FromBinder To(Type concreteType)
        {
            if (concreteType == null)
            {
                throw new ZenjectException("To was given a null type in " + Info.Describe());
            }
            foreach (var contract in Info.ContractTypes)
            {
                if (!contract.IsAssignableFrom(concreteType))
                {
                    throw new ZenjectException("Invalid binding: '" + InjectContext.TypeName(concreteType) + "' does not derive from contract '" + InjectContext.TypeName(contract) + "'");
                }
            }
            Info.ConcreteType = concreteType;
            return this;
        }
    }

    public class ConcreteIdBinder : ConcreteBinder
    {
        internal ConcreteIdBinder(BindInfo info) : base(info)
        {
        }

        // Only requests with this Id ([Inject(Id = ...)]) get this binding.
        public ConcreteBinder WithId(object identifier)
        {
            Info.Identifier = identifier;
            return this;
        }
    }

    // What BindInstance returns.
    public class IdScopeConditionCopyNonLazyBinder : ScopeConditionCopyNonLazyBinder
    {
        internal IdScopeConditionCopyNonLazyBinder(BindInfo info) : base(info)
        {
        }

        public ScopeConditionCopyNonLazyBinder WithId(object identifier)
        {
            Info.Identifier = identifier;
            return this;
        }
    }
}
