/*
 * Creates typed nodes under a parent Node and supplies a Canvas.
 */
using UnityEngine;

namespace RouteCreator
{
    public interface IDependencySolver
    {
        T Create<T>(Node parent) where T : Node;
        Canvas GetCanvas();
    }
}
