/*
 * Scene gizmo contract exposing its owner Gizmo and a scene Camera, both read-only.
 */
using UnityEngine;

namespace RTG
{
    public interface ISceneGizmo
    {
        Gizmo OwnerGizmo { get; }
        Camera SceneCamera { get; }
    }
}
