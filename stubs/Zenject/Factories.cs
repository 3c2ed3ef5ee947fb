// Stand-in for Zenject 4/5 factories: IFactory<...>, Factory<..., TValue> with Create(...), and
// DiContainer.BindFactory<..., TFactory>() (plain new objects or FromPrefab clones, WithId,
// UnderTransformGroup, WhenInjectedInto) and BindIFactory<...>().FromFactory<TImpl>(). Created objects
// are injected, with the Create arguments as extra arguments matched by type.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Zenject
{
    public interface IFactory
    {
    }

    public interface IFactory<TValue> : IFactory
    {
        TValue Create();
    }

    public interface IFactory<TParam1, TValue> : IFactory
    {
        TValue Create(TParam1 param);
    }

    public interface IFactory<TParam1, TParam2, TValue> : IFactory
    {
        TValue Create(TParam1 param1, TParam2 param2);
    }

    public interface IFactory<TParam1, TParam2, TParam3, TValue> : IFactory
    {
        TValue Create(TParam1 param1, TParam2 param2, TParam3 param3);
    }

    // How a factory bound with BindFactory makes its values.
    internal sealed class FactoryBindInfo
    {
        internal Type ValueType;
        internal bool FromPrefab;
        internal UnityEngine.Object Prefab;
        internal string TransformGroup;
    }

    internal interface IFactorySetup
    {
        void Setup(DiContainer container, FactoryBindInfo info);
    }

    public abstract class FactoryBase<TValue> : IFactorySetup
    {
        private DiContainer container;
        private FactoryBindInfo bindInfo;

        void IFactorySetup.Setup(DiContainer container, FactoryBindInfo info)
        {
            this.container = container;
            bindInfo = info;
        }

        internal TValue CreateInternal(List<TypeValuePair> args)
        {
            if (container == null)
            {
                throw new ZenjectException("Factory '" + InjectContext.TypeName(GetType()) + "' was not made by the container through BindFactory.");
            }
            if (!bindInfo.FromPrefab)
            {
                if (typeof(Component).IsAssignableFrom(bindInfo.ValueType))
                {
                    throw new ZenjectException("Factory '" + InjectContext.TypeName(GetType()) + "' makes components of type '"
                        + InjectContext.TypeName(bindInfo.ValueType) + "': bind it with FromPrefab.");
                }
                return (TValue)container.InstantiateExplicit(bindInfo.ValueType, args, null);
            }
            if (bindInfo.Prefab == null)
            {
                throw new ZenjectException("Factory '" + InjectContext.TypeName(GetType()) + "' was bound FromPrefab with a null prefab.");
            }
            var valueIsGameObject = bindInfo.ValueType == typeof(GameObject);
            Component target;
            var clone = container.InstantiatePrefabExplicit(bindInfo.Prefab, bindInfo.TransformGroup,
                valueIsGameObject ? null : bindInfo.ValueType, args, null, out target);
            return valueIsGameObject ? (TValue)(object)clone : (TValue)(object)target;
        }
    }

    public class Factory<TValue> : FactoryBase<TValue>, IFactory<TValue>
    {
        public virtual TValue Create()
        {
            return CreateInternal(new List<TypeValuePair>());
        }
    }

    public class Factory<TParam1, TValue> : FactoryBase<TValue>, IFactory<TParam1, TValue>
    {
        public virtual TValue Create(TParam1 param)
        {
            return CreateInternal(new List<TypeValuePair>
            {
                new TypeValuePair(typeof(TParam1), param)
            });
        }
    }

    public class Factory<TParam1, TParam2, TValue> : FactoryBase<TValue>, IFactory<TParam1, TParam2, TValue>
    {
        public virtual TValue Create(TParam1 param1, TParam2 param2)
        {
            return CreateInternal(new List<TypeValuePair>
            {
                new TypeValuePair(typeof(TParam1), param1),
                new TypeValuePair(typeof(TParam2), param2)
            });
        }
    }

    public class Factory<TParam1, TParam2, TParam3, TValue> : FactoryBase<TValue>, IFactory<TParam1, TParam2, TParam3, TValue>
    {
        public virtual TValue Create(TParam1 param1, TParam2 param2, TParam3 param3)
        {
            return CreateInternal(new List<TypeValuePair>
            {
                new TypeValuePair(typeof(TParam1), param1),
                new TypeValuePair(typeof(TParam2), param2),
                new TypeValuePair(typeof(TParam3), param3)
            });
        }
    }

    // After BindFactory(...).FromPrefab(...): where the clones go.
    public class FactoryTransformBinder : ConditionCopyNonLazyBinder
    {
        internal readonly FactoryBindInfo FactoryInfo;

        internal FactoryTransformBinder(BindInfo info, FactoryBindInfo factoryInfo) : base(info)
        {
            FactoryInfo = factoryInfo;
        }

        public ConditionCopyNonLazyBinder UnderTransformGroup(string groupName)
        {
            FactoryInfo.TransformGroup = groupName;
            return this;
        }
    }

    public class FactoryFromBinder : ConditionCopyNonLazyBinder
    {
        internal readonly FactoryBindInfo FactoryInfo;

        internal FactoryFromBinder(BindInfo info, FactoryBindInfo factoryInfo) : base(info)
        {
            FactoryInfo = factoryInfo;
        }

        // Each Create clones the prefab and returns its component of the value type (or the clone itself).
        public FactoryTransformBinder FromPrefab(UnityEngine.Object prefab)
        {
            FactoryInfo.FromPrefab = true;
            FactoryInfo.Prefab = prefab;
            return new FactoryTransformBinder(Info, FactoryInfo);
        }
    }

    public class FactoryIdBinder : FactoryFromBinder
    {
        internal FactoryIdBinder(BindInfo info, FactoryBindInfo factoryInfo) : base(info, factoryInfo)
        {
        }

        // The factory is bound with this Id ([Inject(Id = ...)] gets it).
        public FactoryFromBinder WithId(object identifier)
        {
            Info.Identifier = identifier;
            return this;
        }
    }

    // What BindIFactory returns.
    public class IFactoryBinder : ConditionCopyNonLazyBinder
    {
        internal IFactoryBinder(BindInfo info) : base(info)
        {
        }

        // The IFactory contract is served by one TImpl, made and injected by the container.
        public ConditionCopyNonLazyBinder FromFactory<TImpl>()
        {
            var contract = Info.ContractTypes[0];
            if (!contract.IsAssignableFrom(typeof(TImpl)))
            {
                throw new ZenjectException("FromFactory: '" + InjectContext.TypeName(typeof(TImpl)) + "' does not implement '" + InjectContext.TypeName(contract) + "'");
            }
            Info.ConcreteType = typeof(TImpl);
            return this;
        }
    }

    public partial class DiContainer
    {
        public FactoryIdBinder BindFactory<TValue, TFactory>()
            where TFactory : Factory<TValue>
        {
            return BindFactoryInternal(typeof(TValue), typeof(TFactory));
        }

        public FactoryIdBinder BindFactory<TParam1, TValue, TFactory>()
            where TFactory : Factory<TParam1, TValue>
        {
            return BindFactoryInternal(typeof(TValue), typeof(TFactory));
        }

        public FactoryIdBinder BindFactory<TParam1, TParam2, TValue, TFactory>()
            where TFactory : Factory<TParam1, TParam2, TValue>
        {
            return BindFactoryInternal(typeof(TValue), typeof(TFactory));
        }

        public FactoryIdBinder BindFactory<TParam1, TParam2, TParam3, TValue, TFactory>()
            where TFactory : Factory<TParam1, TParam2, TParam3, TValue>
        {
            return BindFactoryInternal(typeof(TValue), typeof(TFactory));
        }

        // The factory itself is made once per binding (as Zenject's AsCached) and injected.
        private FactoryIdBinder BindFactoryInternal(Type valueType, Type factoryType)
        {
            var factoryInfo = new FactoryBindInfo { ValueType = valueType };
            var info = AddBinding(new[] { factoryType });
            info.Scope = ScopeKind.Cached;
            info.Creation = CreationKind.Custom;
            info.CustomCreator = (container, concrete) =>
            {
                var factory = container.InstantiateExplicit(concrete, null, null);
                ((IFactorySetup)factory).Setup(container, factoryInfo);
                return factory;
            };
            return new FactoryIdBinder(info, factoryInfo);
        }

        public IFactoryBinder BindIFactory<TValue>()
        {
            return BindIFactoryInternal(typeof(IFactory<TValue>));
        }

        public IFactoryBinder BindIFactory<TParam1, TValue>()
        {
            return BindIFactoryInternal(typeof(IFactory<TParam1, TValue>));
        }

        public IFactoryBinder BindIFactory<TParam1, TParam2, TValue>()
        {
            return BindIFactoryInternal(typeof(IFactory<TParam1, TParam2, TValue>));
        }

        public IFactoryBinder BindIFactory<TParam1, TParam2, TParam3, TValue>()
        {
            return BindIFactoryInternal(typeof(IFactory<TParam1, TParam2, TParam3, TValue>));
        }

        private IFactoryBinder BindIFactoryInternal(Type contract)
        {
            var info = AddBinding(new[] { contract });
            info.Scope = ScopeKind.Cached;
            return new IFactoryBinder(info);
        }
    }
}
