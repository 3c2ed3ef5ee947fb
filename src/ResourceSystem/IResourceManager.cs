/*
 * Top-level resource contract: scene loading, either blocking or as an IEnumerator coroutine, plus
 * typed asset loading by name restricted to UnityEngine.Object types.
 */
using UnityEngine;

namespace ResourceSystem
{
    public interface IResourceManager
    {
        void LoadScene(string sceneName, UnityEngine.SceneManagement.LoadSceneMode mode);
        System.Collections.IEnumerator LoadSceneAsync(string sceneName, UnityEngine.SceneManagement.LoadSceneMode mode);
        T Load<T>(string assetName) where T : Object;
    }
}
