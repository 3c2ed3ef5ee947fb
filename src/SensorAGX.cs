using UnityEngine;
using AGXUnity.Collide;

public class SensorAGX : AGXUnity.ScriptComponent
{
    /// <summary>
    /// Needs a Shape on this GameObject, initialized so NativeGeometry exists.
    /// </summary>
    protected override bool Initialize()
    {
        shape = this.gameObject.GetComponent<Shape>();
        shape.GetInitialized<Shape>();
        shape.NativeGeometry.setSensor(true);
        return base.Initialize();
    }
    private Shape shape;
}
