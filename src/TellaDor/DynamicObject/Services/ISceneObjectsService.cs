using System;
using Tellador.DynamicObject.AGX;
using TellaDor.Services;
using UnityEngine;

namespace Tellador.DynamicObject.Services
{
    /// <summary>
    /// Service of the dynamic (physical) objects of the scene: creates them, and hears of the pallets unloaded.
    /// </summary>
    public interface ISceneObjectsService : ISceneService
    {
        void CreateDynamicObject(string prefabName, Vector3 position, Quaternion rotation, Action<GameObject> onCreated);

        void NotifyUnloadedPallet(PalletSet pallet);
    }
}
