/*
 * Declares a parameterless event delegate, and a node contract that exposes its Transform,
 * settable Settings, a render-path flag and an event of that delegate type.
 */
using UnityEngine;

namespace RouteCreator
{
    public delegate void OnNodeToRenderPathEvent();

    public interface INodeType
    {
        Transform Transform { get; }
        Settings Settings { get; set; }
        bool IsPartOfLineRenderPath { get; }
        event OnNodeToRenderPathEvent OnNodeToRendererPathEvent;
    }

}
