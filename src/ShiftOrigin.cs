/*
 * On Awake, moves every root object of the active scene by offset, and their children move with
 * them.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ShiftOrigin : MonoBehaviour
{
    public Vector3 offset = Vector3.zero;

    private void Awake()
    {
        Scene scene = SceneManager.GetActiveScene();
        foreach (GameObject go in scene.GetRootGameObjects())
        {
            go.transform.position += offset;
        }
    }
}
