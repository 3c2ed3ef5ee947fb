// Stand-in for EnviroSkyMgr (Enviro - Sky and Weather): the sky manager of the scene. It keeps the active
// weather preset and zone; ChangeWeather makes a preset the active one and fires OnZoneWeatherChanged; the time of
// day (hours, 0..24) is held as SetTimeOfDay sets it.
// No sky is rendered: the version and the wind zone are what the scene (the host) sets.
using UnityEngine;

public class EnviroSkyMgr : MonoBehaviour
{
    private static EnviroSkyMgr current;

    public enum EnviroSkyVersion
    {
        None,
        LW,
        HD
    }

    public delegate void ZoneWeatherChanged(EnviroWeatherPreset weatherType, EnviroZone zone);

    public event ZoneWeatherChanged OnZoneWeatherChanged;

    public EnviroSkyVersion currentEnviroSkyVersion = EnviroSkyVersion.None;
    public EnviroWeather Weather = new EnviroWeather();
    public EnviroComponents Components = new EnviroComponents();

    public static EnviroSkyMgr instance
    {
        get
        {
            // The scene's manager; once it is destroyed and none other is, still the destroyed one (as a static
            // reference is), whose events can be left.
            if (current == null)
            {
                current = FindObjectOfType<EnviroSkyMgr>() ?? current;
            }
            return current;
        }
    }

    private void Awake()
    {
        current = this;
    }

    private float timeOfDay;

    public void SetTimeOfDay(float timeOfDay)
    {
        this.timeOfDay = timeOfDay;
    }

    public float GetTimeOfDay()
    {
        return timeOfDay;
    }

    public void ChangeWeather(EnviroWeatherPreset preset)
    {
        Weather.currentActiveWeatherPreset = preset;
        if (OnZoneWeatherChanged != null)
        {
            OnZoneWeatherChanged(preset, Weather.currentActiveZone);
        }
    }
}

[System.Serializable]
public class EnviroWeather
{
    public EnviroWeatherPreset currentActiveWeatherPreset;
    public EnviroZone currentActiveZone;
}

[System.Serializable]
public class EnviroComponents
{
    public WindZone windZone;
}
