using UnityEngine;

namespace RouteCreator
{
    public interface ICustomArrayProvidable1
    {
        Transform[] ControlPath { get; }
        Transform[] LineRendererPath { get; }                
    }
}
