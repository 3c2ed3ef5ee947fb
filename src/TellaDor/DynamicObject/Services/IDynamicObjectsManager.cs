using System;
using UnityEngine;

namespace Tellador.DynamicObject.Services
{
    /// <summary>
    /// Creates dynamic AGX objects in the scene on demand.
    /// </summary>
    public interface IDynamicObjectsManager
    {
        void CreateObject(string prefabName, Vector3 position, Quaternion rotation, Action<GameObject> createdCallback);
    }
}
