// Stand-in for Enviro's camera components (Enviro - Sky and Weather): EnviroSkyRendering (HD),
// EnviroSkyRenderingLW (Lite), EnviroPostProcessing and the additional-camera components. Nothing is
// rendered here: they hold the settings the code sets.
using UnityEngine;

public class EnviroSkyRendering : MonoBehaviour
{
    public bool useGlobalRenderingSettings = true;
    public EnviroRenderingSettings customRenderingSettings = new EnviroRenderingSettings();
}

[System.Serializable]
public class EnviroRenderingSettings
{
    public bool useVolumeClouds = true;
    public bool useVolumeLighting = true;
    public bool useDistanceBlur = true;
    public bool useFog = true;
}

public class EnviroSkyRenderingLW : MonoBehaviour
{
    public bool simpleFog;
}

public class EnviroPostProcessing : MonoBehaviour
{
}

public class EnviroAdditionalCamera : MonoBehaviour
{
    public bool addWeatherEffects = true;
}

public class EnviroLiteAdditionalCamera : MonoBehaviour
{
    public bool addWeatherEffects = true;
}
