// Stand-in for EnviroWeatherPreset and EnviroZone (Enviro - Sky and Weather): a weather preset asset with
// the values the code reads and changes, and a weather zone of the scene.
using UnityEngine;

public class EnviroWeatherPreset : ScriptableObject
{
    public float fogDensity;
    public float WindStrenght;
}

public class EnviroZone : MonoBehaviour
{
}
