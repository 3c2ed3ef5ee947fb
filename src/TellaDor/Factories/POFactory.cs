/*
 * Creates objects from type names given as strings. Each name is resolved with Type.GetType only
 * once, and the resulting Type is cached by name. The Zenject container then builds the instance
 * so its dependencies get injected. Dispose empties the cache and sets it to null, so Instantiate
 * cannot be used after disposal.
 */
using System;
using System.Collections.Generic;

using Zenject;


namespace TellaDor.Factories
{
    public class POFactory : IPOFactory, IDisposable
    {
        Zenject.DiContainer Container;
        Dictionary<string, Type> cache;

        public POFactory(DiContainer container)
        {
            Container = container;
            cache = new Dictionary<string, Type>();
        }


        public T Instantiate<T>(string type)
        {
            Type myType = null;
            if (cache.ContainsKey(type))
            {
                myType = cache[type];
            }
            else
            {
                myType = Type.GetType(type);
                cache[type] = myType;
            }

            return (T)Container.Instantiate(myType);
        }

        public void Dispose()
        {
            cache.Clear();
            cache = null;
        }
    }
}
