// Stand-in for Zenject's injection machinery (TypeAnalyzer, InjectContext, TypeValuePair): what a type
// asks to be injected with, and the request made to the container for each of its dependencies.
//
// Constructor choice, documented: the constructor marked [Inject]; else the only constructor (of any
// visibility); else the only non-private one; else the public one with the fewest parameters (the first
// declared among equals). Members: [Inject]/[InjectOptional] fields and properties of the type and all
// its base classes (private ones included, base classes first), then [Inject] methods of any name and
// visibility (base classes first; an overridden virtual method is called once). A parameter with a
// default value, or marked [InjectOptional], is optional.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Zenject
{
    // One dependency to fill: a constructor or method parameter, a field or a property.
    internal sealed class InjectableInfo
    {
        internal Type MemberType;
        internal object Identifier;
        internal bool Optional;
        internal string MemberName;
        internal bool HasDefaultValue;
        internal object DefaultValue;
    }

    internal sealed class InjectMethodInfo
    {
        internal MethodInfo Method;
        internal List<InjectableInfo> Parameters;
    }

    internal sealed class InjectFieldInfo
    {
        internal FieldInfo Field;
        internal InjectableInfo Info;
    }

    internal sealed class InjectPropertyInfo
    {
        internal PropertyInfo Property;
        internal FieldInfo BackingField;
        internal InjectableInfo Info;
    }

    // What injection needs to know about a type; built once per type by TypeAnalyzer.
    internal sealed class InjectTypeInfo
    {
        internal Type Type;
        internal ConstructorInfo Constructor;
        internal string ConstructorError;
        internal List<InjectableInfo> ConstructorParameters = new List<InjectableInfo>();
        internal readonly List<InjectFieldInfo> Fields = new List<InjectFieldInfo>();
        internal readonly List<InjectPropertyInfo> Properties = new List<InjectPropertyInfo>();
        internal readonly List<InjectMethodInfo> Methods = new List<InjectMethodInfo>();

        internal bool HasMembers
        {
            get { return Fields.Count > 0 || Properties.Count > 0 || Methods.Count > 0; }
        }
    }

    internal static class TypeAnalyzer
    {
        private const BindingFlags DeclaredInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        private static readonly Dictionary<Type, InjectTypeInfo> cache = new Dictionary<Type, InjectTypeInfo>();

        internal static InjectTypeInfo GetInfo(Type type)
        {
            InjectTypeInfo info;
            if (!cache.TryGetValue(type, out info))
            {
                info = Analyze(type);
                cache[type] = info;
            }
            return info;
        }

        private static InjectTypeInfo Analyze(Type type)
        {
            var info = new InjectTypeInfo { Type = type };
            ChooseConstructor(type, info);

            // Base classes first.
            var hierarchy = new List<Type>();
            for (var current = type; current != null && current != typeof(object); current = current.BaseType)
            {
                hierarchy.Insert(0, current);
            }
            var seenMethods = new HashSet<MethodInfo>();
            foreach (var level in hierarchy)
            {
                foreach (var field in level.GetFields(DeclaredInstance))
                {
                    var attribute = field.GetCustomAttribute<InjectAttributeBase>(false);
                    if (attribute != null)
                    {
                        info.Fields.Add(new InjectFieldInfo { Field = field, Info = FromAttribute(attribute, field.FieldType, field.Name) });
                    }
                }
                foreach (var property in level.GetProperties(DeclaredInstance))
                {
                    var attribute = property.GetCustomAttribute<InjectAttributeBase>(false);
                    if (attribute == null)
                    {
                        continue;
                    }
                    var backingField = property.GetSetMethod(true) == null
                        ? level.GetField("<" + property.Name + ">k__BackingField", DeclaredInstance)
                        : null;
                    if (property.GetSetMethod(true) == null && backingField == null)
                    {
                        throw new ZenjectException("Property '" + property.Name + "' of type '" + level.FullName + "' is marked [Inject] but cannot be set.");
                    }
                    info.Properties.Add(new InjectPropertyInfo
                    {
                        Property = property,
                        BackingField = backingField,
                        Info = FromAttribute(attribute, property.PropertyType, property.Name)
                    });
                }
                foreach (var method in level.GetMethods(DeclaredInstance))
                {
                    if (method.GetCustomAttribute<InjectAttribute>(false) == null)
                    {
                        continue;
                    }
                    if (method.IsGenericMethodDefinition)
                    {
                        throw new ZenjectException("Inject method '" + method.Name + "' of type '" + level.FullName + "' cannot be generic.");
                    }
                    // A virtual method and its overrides are one inject method, called once (virtually).
                    var definition = method.GetBaseDefinition();
                    if (!seenMethods.Add(definition))
                    {
                        continue;
                    }
                    info.Methods.Add(new InjectMethodInfo
                    {
                        Method = definition,
                        Parameters = method.GetParameters().Select(p => FromParameter(p)).ToList()
                    });
                }
            }
            return info;
        }

        private static void ChooseConstructor(Type type, InjectTypeInfo info)
        {
            if (type.IsAbstract || type.IsInterface || type.IsValueType || typeof(UnityEngine.Object).IsAssignableFrom(type))
            {
                return;
            }
            var constructors = type.GetConstructors(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            ConstructorInfo chosen = null;
            var marked = constructors.Where(c => c.IsDefined(typeof(InjectAttribute), false)).ToList();
            if (marked.Count > 1)
            {
                info.ConstructorError = "Type '" + type.FullName + "' has more than one constructor marked [Inject].";
                return;
            }
            if (marked.Count == 1)
            {
                chosen = marked[0];
            }
            else if (constructors.Length == 1)
            {
                chosen = constructors[0];
            }
            else
            {
                var nonPrivate = constructors.Where(c => !c.IsPrivate).ToList();
                if (nonPrivate.Count == 1)
                {
                    chosen = nonPrivate[0];
                }
                else
                {
                    chosen = constructors.Where(c => c.IsPublic).OrderBy(c => c.GetParameters().Length).FirstOrDefault();
                }
            }
            if (chosen == null)
            {
                info.ConstructorError = "Type '" + type.FullName + "' has no constructor that the container can use (mark one with [Inject]).";
                return;
            }
            info.Constructor = chosen;
            info.ConstructorParameters = chosen.GetParameters().Select(p => FromParameter(p)).ToList();
        }

        private static InjectableInfo FromAttribute(InjectAttributeBase attribute, Type memberType, string name)
        {
            return new InjectableInfo
            {
                MemberType = memberType,
                Identifier = attribute.Id,
                Optional = attribute.Optional,
                MemberName = name
            };
        }

        private static InjectableInfo FromParameter(ParameterInfo parameter)
        {
            var attribute = parameter.GetCustomAttribute<InjectAttributeBase>(false);
            return new InjectableInfo
            {
                MemberType = parameter.ParameterType,
                Identifier = attribute?.Id,
                Optional = (attribute != null && attribute.Optional) || parameter.HasDefaultValue,
                MemberName = parameter.Name,
                HasDefaultValue = parameter.HasDefaultValue,
                DefaultValue = parameter.HasDefaultValue ? parameter.DefaultValue : null
            };
        }
    }

    // An extra argument given to Instantiate or a factory's Create: matched to a dependency by type.
    internal sealed class TypeValuePair
    {
        internal Type Type;
        internal object Value;

        internal TypeValuePair(Type type, object value)
        {
            Type = type;
            Value = value;
        }

        internal static List<TypeValuePair> FromObjects(IEnumerable<object> args)
        {
            var list = new List<TypeValuePair>();
            if (args == null)
            {
                return list;
            }
            foreach (var arg in args)
            {
                if (arg == null)
                {
                    throw new ZenjectException("Extra arguments given to the container cannot be null: their type is how they are matched to dependencies.");
                }
                list.Add(new TypeValuePair(arg.GetType(), arg));
            }
            return list;
        }

        // Takes the first unused argument whose type fits the dependency, as Zenject does.
        internal static bool TryPop(List<TypeValuePair> args, Type wanted, out object value)
        {
            if (args != null)
            {
                for (var i = 0; i < args.Count; i++)
                {
                    if (wanted.IsAssignableFrom(args[i].Type))
                    {
                        value = args[i].Value;
                        args.RemoveAt(i);
                        return true;
                    }
                }
            }
            value = null;
            return false;
        }
    }

    // One request made to the container: which type (and Id) is wanted, for what object and member.
    internal sealed class InjectContext
    {
        // The container resolving the request (it searches itself, then its parents).
        internal DiContainer Container;
        internal Type MemberType;
        internal object Identifier;
        internal bool Optional;
        // The type of the object being injected into (null for a direct Resolve call).
        internal Type ObjectType;
        internal string MemberName;

        internal string Describe()
        {
            var text = "'" + TypeName(MemberType) + "'";
            if (Identifier != null)
            {
                text += " with ID '" + Identifier + "'";
            }
            if (ObjectType != null)
            {
                text += " for '" + MemberName + "' while injecting into '" + TypeName(ObjectType) + "'";
            }
            else
            {
                text += " requested directly from the container";
            }
            return text;
        }

        internal static string TypeName(Type type)
        {
            if (type == null)
            {
                return "null";
            }
            if (!type.IsGenericType)
            {
                return type.FullName ?? type.Name;
            }
            var name = type.GetGenericTypeDefinition().FullName ?? type.Name;
            var tick = name.IndexOf('`');
            if (tick >= 0)
            {
                name = name.Substring(0, tick);
            }
            return name + "<" + string.Join(", ", type.GetGenericArguments().Select(TypeName)) + ">";
        }
    }
}
