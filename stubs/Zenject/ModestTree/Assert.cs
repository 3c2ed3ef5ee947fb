// Stand-in for ModestTree.Assert (the helper library shipped with Zenject): checks that throw
// Zenject.ZenjectException when they fail.
using System;
using Zenject;

namespace ModestTree
{
    public static class Assert
    {
        public static void That(bool condition)
        {
            if (!condition)
            {
                throw new ZenjectException("Assert hit!");
            }
        }

        public static void That(bool condition, string message, params object[] args)
        {
            if (!condition)
            {
                throw new ZenjectException("Assert hit! " + Format(message, args));
            }
        }

        public static void IsNotNull(object value)
        {
            if (IsNullValue(value))
            {
                throw new ZenjectException("Assert Hit! Found null pointer when value was expected");
            }
        }

        private static bool IsNullValue(object value)
        {
            // Destroyed engine objects count as null, as Unity's == does.
            var unityObject = value as UnityEngine.Object;
            return value == null || (!ReferenceEquals(unityObject, null) && unityObject == null);
        }

        private static string Format(string message, object[] args)
        {
            if (args == null || args.Length == 0)
            {
                return message;
            }
            try
            {
                return string.Format(message, args);
            }
            catch (FormatException)
            {
                return message + " (" + string.Join(", ", args) + ")";
            }
        }
    }
}
