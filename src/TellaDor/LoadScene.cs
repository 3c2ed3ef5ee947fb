/*
 * Unity component whose Load method switches to the scene named by sceneName.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace TellaDor {
    public class LoadScene : MonoBehaviour {
        public string sceneName;
        public void Load()
        {
            SceneManager.LoadScene(sceneName);
        }

    }

}
