/*
 * Provides two Transform arrays: a control path and a line renderer path.
 */
using UnityEngine;

namespace RouteCreator
{
    public interface ICircuitLineArrayProvidable
    {
        Transform[] ControlPath { get; }
        Transform[] LineRendererPath { get; }                
    }
}
