using System;

namespace Tellador.DynamicObject.Services
{
    /// <summary>
    /// A manager of objects of the scene (the static ones, the dynamic AGX ones): it loads them into the scene, takes
    /// them back to their initial state when the scene restarts, and removes them.
    /// </summary>
    public interface ISceneObjectsManager
    {
        void InitializeScene(Action onSuccess, Action<string> onFail);

        void StartRestartScene();

        void EndRestartScene();

        void DisposeScene();
    }
}
