/*
 * Provides the same two Transform path arrays as the circuit provider, plus per-node
 * FreeRouteNode.Settings as an enumerable.
 */
using System.Collections.Generic;
using UnityEngine;

namespace RouteCreator
{
    public interface ICustomArrayProvidable
    {
        Transform[] ControlPath { get; }
        Transform[] LineRendererPath { get; }
        IEnumerable<FreeRouteNode.Settings> NodeSettings { get; }
    }
}
