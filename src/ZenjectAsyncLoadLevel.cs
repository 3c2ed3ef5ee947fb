/*
 * Coroutine that loads a scene asynchronously, as a single or additive load, and delays activation
 * until loading reaches Unity's 0.9 progress point. It asserts first that the scene can be loaded.
 */
using System.Collections;
using ModestTree;
using UnityEngine;
using UnityEngine.SceneManagement;
using Zenject;
using Object = UnityEngine.Object;

public class ZenjectAsyncLoadLevel
{
    public static IEnumerator LoadScene(string levelName, bool isAdditive, System.Action<DiContainer> preBindings, System.Action<DiContainer> postBindings)
    {
        Assert.That(Application.CanStreamedLevelBeLoaded(levelName), "Unable to load level '{0}'", levelName);

        AsyncOperation operation = SceneManager.LoadSceneAsync(levelName, isAdditive ? LoadSceneMode.Additive : LoadSceneMode.Single);
        // With activation held back, Unity stops progress at 0.9, so the loop exits there before
        // activation is allowed.
        operation.allowSceneActivation = false;

        while (!operation.isDone && operation.progress < 0.9f) yield return null;

        operation.allowSceneActivation = true;
        yield return operation;
    }
}
