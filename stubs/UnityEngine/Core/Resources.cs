// Stand-in for UnityEngine.Resources (Unity engine): Load finds what the host registered under a path
// (UnityHost.AddResource), as Unity finds the assets of a Resources folder; nothing else is there.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        internal static readonly Dictionary<string, Object> Registry = new Dictionary<string, Object>();

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static T Load<T>(string path) where T : Object
        {
            return (T)Load(path, typeof(T));
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            Object asset;
            if (!Registry.TryGetValue(path, out asset) || asset == null)
            {
                return null;
            }
            return AsType(asset, systemTypeInstance);
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            return LoadAll(path, typeof(T)).Cast<T>().ToArray();
        }

        public static Object[] LoadAll(string path)
        {
            return LoadAll(path, typeof(Object));
        }

        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            var folder = path.TrimEnd('/');
            return Registry
                .Where(entry => folder.Length == 0 || entry.Key == folder || entry.Key.StartsWith(folder + "/", StringComparison.Ordinal))
                .Select(entry => AsType(entry.Value, systemTypeInstance))
                .Where(asset => asset != null)
                .ToArray();
        }

        public static T[] FindObjectsOfTypeAll<T>() where T : Object
        {
            return Object.FindLoaded(typeof(T), true, true).Concat(Registry.Values.Where(a => a is T)).Distinct().Cast<T>().ToArray();
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            // This stub unloads nothing and completes at once; in Unity the operation runs over
            // later frames and frees assets that nothing references.
            var operation = new AsyncOperation();
            operation.Complete();
            return operation;
        }

        private static Object AsType(Object asset, Type type)
        {
            if (type.IsInstanceOfType(asset))
            {
                return asset;
            }
            var gameObject = asset as GameObject;
            if (gameObject != null && typeof(Component).IsAssignableFrom(type))
            {
                return gameObject.GetComponent(type);
            }
            return null;
        }
    }
}
