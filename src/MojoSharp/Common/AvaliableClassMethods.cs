using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using MojoSharp.SmartObjects;

namespace MojoSharp.Common
{
    /// <summary>
    /// What the scripts may call: the smart object classes (each SmartObject subclass, by its class name) and, for
    /// each, the public methods that the class (and its smart bases) declare over SmartObject.
    /// </summary>
    public static class AvaliableClassMethods
    {
        private static readonly Dictionary<string, List<string>> classMethods = typeof(SmartObject).Assembly.GetTypes()
            .Where(type => type.IsSubclassOf(typeof(SmartObject)))
            .ToDictionary(type => type.Name, GetDeclaredMethods);

        public static ICollection<string> GetAvaliableObjects()
        {
            return classMethods.Keys;
        }

        public static List<string> GetAvaliableMethods(string cls)
        {
            List<string> methods;
            return classMethods.TryGetValue(cls, out methods) ? methods : new List<string>();
        }

        private static List<string> GetDeclaredMethods(Type type)
        {
            var methods = new List<string>();
            for (; type != typeof(SmartObject); type = type.BaseType)
            {
                methods.AddRange(type.GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)
                    .Where(method => !method.IsSpecialName)
                    .Select(method => method.Name));
            }
            return methods.Distinct().ToList();
        }
    }
}
