/*
 * Scene service contract for making and removing GameObjects. Entities are checked, loaded or
 * created by name, or created straight from a prefab. The calls that take an Action<GameObject>
 * hand the object back through that callback instead of a return value. Separate events report
 * ordinary creations, network creations and replay spawns.
 */
using UnityEngine;
using System;

namespace TellaDor.Services
{
    public interface IGameObjectCreationService: ISceneService
    {
        event Action<GameObject> OnGameObjectCreation;
        event Action<GameObject> OnNetGameObjectCreation;
        event Action<GameObject> OnReplayGameObjectSpawn;

        bool IsEntityAvailable (string entityName);
        void LoadEntity (string entityName);
        void GetEntity (string entityName, Action<GameObject> onLoad);

        GameObject Create (string entityname);
        GameObject Create (GameObject prefab);
        void SafeCreate (string entityName, Action<GameObject> onLoad);
        void NetCreate (GameObject prefab, Action<GameObject> onNetSpawn);

        void Destroy (GameObject goToDestroy);
        void Destroy (GameObject goToDestroy, float time);

        void Release (GameObject go);
    }
}
