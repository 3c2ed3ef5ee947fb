using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using TellaDor.Services;

namespace TellaDor
{
    public static class ReflectionUtils
    {
        /// <summary>
        /// Collects the public fields of a type marked with ExposedInDesignMode.
        /// </summary>
        /// <param name="type">Type to inspect</param>
        /// <param name="varNames">Receives the exposed names</param>
        /// <param name="variables">Optionally receives the fields by exposed name</param>
        public static void FillExposedVariables(Type type, List<string> varNames, Dictionary<string, FieldInfo> variables)
        {
            // GetFields without flags returns public fields only, static and instance, including
            // inherited public ones.
            foreach (FieldInfo field in type.GetFields())
            {
                object[] attributes = field.GetCustomAttributes(typeof(ExposedInDesignMode), false);
                if (attributes.Length == 0)
                    continue;

                // Only the first ExposedInDesignMode attribute counts.
                ExposedInDesignMode exposed = attributes[0] as ExposedInDesignMode;
                if (exposed == null)
                    continue;

                string name = string.Empty;
                // A declared name overrides the field name; null or empty falls back to it.
                if (!string.IsNullOrEmpty(exposed.declaredName))
                {
                    name = exposed.declaredName;
                }
                else
                {
                    name = field.Name;
                }

                if (variables != null)
                {
                    // Dictionary.Add throws ArgumentException on a repeated name, for example two
                    // fields declaring the same one; the failing name is then missing from
                    // varNames, while earlier names stay in both.
                    variables.Add(name, field);
                }
                varNames.Add(name);
            }
        }

        /// <summary>
        /// The values of the public static fields of T whose type is T (the instances a type declares of itself).
        /// </summary>
        public static IEnumerable<T> GetAllPublicStaticFieldsInType<T>()
        {
            // The field type must equal T exactly, so fields of derived types are skipped; without
            // FlattenHierarchy, static fields of base classes are left out. The null target reads
            // static values.
            return typeof(T).GetFields(BindingFlags.Public | BindingFlags.Static)
                .Where(field => field.FieldType == typeof(T))
                .Select(field => (T)field.GetValue(null));
        }

        /// <summary>
        /// The values of the instance fields (public or not, its own and its base classes') of an object whose
        /// type is T, leaving out the null ones.
        /// </summary>
        public static IEnumerable<T> GetAllFields<T>(object instance) where T : class
        {
            var values = new List<T>();
            // Walking BaseType with DeclaredOnly visits each class once, so private base-class
            // fields are included and none is counted twice. A null instance throws
            // NullReferenceException.
            for (Type type = instance.GetType(); type != null; type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // The declared type must be assignable to T, so an object-typed field holding
                    // a T is skipped; the pattern match skips null values.
                    if (typeof(T).IsAssignableFrom(field.FieldType) && field.GetValue(instance) is T value)
                    {
                        values.Add(value);
                    }
                }
            }
            return values;
        }
    }
}
