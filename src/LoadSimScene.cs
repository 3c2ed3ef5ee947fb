/*
 * On start, loads the scene named SimulationScene alongside the scenes already loaded.
 */
using TellaDor.Services;
using UnityEngine;
using UnityEngine.SceneManagement;
using Zenject;

public class LoadSimScene : MonoBehaviour
{
    void Start()
    {
        SceneManager.LoadScene("SimulationScene", LoadSceneMode.Additive);
    }
}
