/*
 * Holds a weather value and one intensity for debug use, and answers every other environment query
 * with a fixed neutral value: null objects, zero numbers, false flags, white colours, a zero
 * vector and daytime DAY. Only Weather, ConfigurationId and the intensity read through
 * RainIntensity and SnowIntensity carry data from the caller. No other getter reads any state.
 */
using TellaDor.Services.EnvironmentService;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;

public class DebugEnvironmentPreset
{
    /// <summary>
    /// Weather has a setter, but intensity can be set only through the constructor.
    /// </summary>
    private EnvironmentParams.TWeather weather;
    private float intensity;

    public DebugEnvironmentPreset(EnvironmentParams.TWeather weather, float intensity)
    {
        this.weather = weather;
        this.intensity = intensity;
    }

    /// <summary>
    /// Leaves weather at its enum default and intensity at 0, so both intensity getters then return
    /// 0.
    /// </summary>
    public DebugEnvironmentPreset()
    {
    }

    public EnvironmentParams.TWeather Weather
    {
        get
        {
            return weather;
        }
        set
        {
            weather = value;
        }
    }

    /// <summary>
    /// Rain and snow share the single intensity field. A preset built with 0.8 reports 0.8 for
    /// both, whatever weather it holds.
    /// </summary>
    public float RainIntensity
    {
        get
        {
            return intensity;
        }
    }

    public float SnowIntensity
    {
        get
        {
            return intensity;
        }
    }

    /// <summary>
    /// Path and Folder both return null, so any caller building a location from them gets null.
    /// </summary>
    public string Path
    {
        get
        {
            return null;
        }
    }

    /// <summary>
    /// An auto-property with no link to the other members; it is null until assigned.
    /// </summary>
    public string ConfigurationId { get; set; }

    public string Folder
    {
        get
        {
            return null;
        }
    }

    /// <summary>
    /// Daytime is DAY whatever Weather holds.
    /// </summary>
    public EnvironmentParams.TDaytime Daytime
    {
        get
        {
            return EnvironmentParams.TDaytime.DAY;
        }
    }

    /// <summary>
    /// Skybox values: no material and no cubemap, white tints, and zero sun size, thickness,
    /// exposure and rotation.
    /// </summary>
    public Material SkyboxMaterial
    {
        get
        {
            return null;
        }
    }

    public float SunSize
    {
        get
        {
            return 0;
        }
    }

    public float AtmosphereThickness
    {
        get
        {
            return 0;
        }
    }

    public Color SkyTint
    {
        get
        {
            return Color.white;
        }
    }

    public Color Ground
    {
        get
        {
            return Color.white;
        }
    }

    public float Exposure
    {
        get
        {
            return 0;
        }
    }

    public Color TintColor
    {
        get
        {
            return Color.white;
        }
    }

    public float RotationSky
    {
        get
        {
            return 0;
        }
    }

    public Cubemap CubemapSky
    {
        get
        {
            return null;
        }
    }

    /// <summary>
    /// Ambient and reflection intensity are both 0, with zero reflection bounces.
    /// </summary>
    public float AmbientIntensity
    {
        get
        {
            return 0;
        }
    }

    public float ReflectionIntensity
    {
        get
        {
            return 0;
        }
    }

    public int ReflectionBounces
    {
        get
        {
            return 0;
        }
    }

    /// <summary>
    /// No Light object is supplied. The sun's rotation, intensity and bounce are zero and its
    /// colour is white.
    /// </summary>
    public Light SunLight
    {
        get
        {
            return null;
        }
    }

    public Vector3 RotationLight
    {
        get
        {
            return Vector3.zero;
        }
    }

    public Color ColorSun
    {
        get
        {
            return Color.white;
        }
    }

    public float IntensitySun
    {
        get
        {
            return 0;
        }
    }

    public int BounceIntensitySun
    {
        get
        {
            return 0;
        }
    }

    public Texture2D Cookie
    {
        get
        {
            return null;
        }
    }

    /// <summary>
    /// Wet and snowy asset intensities stay 0 even when the constructor intensity is non-zero. Only
    /// RainIntensity and SnowIntensity reflect that value.
    /// </summary>
    public float WetAssetIntensity
    {
        get
        {
            return 0;
        }
    }

    public float SnowyAssetIntensity
    {
        get
        {
            return 0;
        }
    }

    public bool WeatherParticles
    {
        get
        {
            return false;
        }
    }

    /// <summary>
    /// Fog: white colour, with every density and the start distance at 0.
    /// </summary>
    public Color FogColor
    {
        get
        {
            return Color.white;
        }
    }

    public float FogDensity
    {
        get
        {
            return 0;
        }
    }

    public float StartDistanceFog
    {
        get
        {
            return 0;
        }
    }

    public float DipFogDensity
    {
        get
        {
            return 0;
        }
    }

    public float BeamFogDensity
    {
        get
        {
            return 0;
        }
    }

    public float AntifogDensity
    {
        get
        {
            return 0;
        }
    }

    /// <summary>
    /// No WindZone and zero main wind; WindForce further down is Vector3.zero as well.
    /// </summary>
    public WindZone WindZone
    {
        get
        {
            return null;
        }
    }

    public float MainWind
    {
        get
        {
            return 0;
        }
    }

    /// <summary>
    /// Each post-processing toggle below returns false, and each companion setting returns 0 or
    /// white. A consumer that honours the toggles therefore sees every effect off.
    /// </summary>
    public bool ToggleCandelaSSRR
    {
        get
        {
            return false;
        }
    }

    public bool ToggleTonemapping
    {
        get
        {
            return false;
        }
    }

    public float ExposureAdjustmentTonemapping
    {
        get
        {
            return 0;
        }
    }

    public bool ToggleSsao
    {
        get
        {
            return false;
        }
    }

    public float RadiusSsao
    {
        get
        {
            return 0;
        }
    }

    public bool ToggleSunShafts
    {
        get
        {
            return false;
        }
    }

    public Color SunColorSunShafts
    {
        get
        {
            return Color.white;
        }
    }

    public Color SunThresholdSunShafts
    {
        get
        {
            return Color.white;
        }
    }

    public float SunShaftIntensitySunShafts
    {
        get
        {
            return 0;
        }
    }

    public bool ToggleVaca
    {
        get
        {
            return false;
        }
    }

    public float IntensityVaca
    {
        get
        {
            return 0;
        }
    }

    public float ChromaticAberrationVaca
    {
        get
        {
            return 0;
        }
    }

    public bool ToggleBloom
    {
        get
        {
            return false;
        }
    }

    public float IntensityBloom
    {
        get
        {
            return 0;
        }
    }

    public float ThresholdBloom
    {
        get
        {
            return 0;
        }
    }

    public bool ToggleAntialiasing
    {
        get
        {
            return false;
        }
    }

    public float EdgeThresholdMinAntialiasing
    {
        get
        {
            return 0;
        }
    }

    public float EdgeThresholdAntialiasing
    {
        get
        {
            return 0;
        }
    }

    public float EdgeSharpnessAntialiasing
    {
        get
        {
            return 0;
        }
    }

    /// <summary>
    /// Artificial light is 0, and emission light is off with zero brightness.
    /// </summary>
    public float ArtificialLight
    {
        get
        {
            return 0;
        }
    }

    public bool ActivateEmissionLight
    {
        get
        {
            return false;
        }
    }

    public float BrightnessEmissionLight
    {
        get
        {
            return 0;
        }
    }

    public Color ColorEmissionLight
    {
        get
        {
            return Color.white;
        }
    }

    public Vector3 WindForce
    {
        get
        {
            return Vector3.zero;
        }
    }

    /// <summary>
    /// Adherence returns 0 rather than a neutral grip value, so anything scaled by it becomes zero.
    /// </summary>
    public float Adherence
    {
        get
        {
            return 0;
        }
    }

    /// <summary>
    /// Each driving requirement and warning flag from here to the end returns false.
    /// </summary>
    public bool CarLightsRequired
    {
        get
        {
            return false;
        }
    }

    public bool AntifogLightsRequired
    {
        get
        {
            return false;
        }
    }

    public bool WipersRequired
    {
        get
        {
            return false;
        }
    }

    public bool BeamLightsForbidden
    {
        get
        {
            return false;
        }
    }

    public bool CautiousDriving
    {
        get
        {
            return false;
        }
    }

    public bool BadWeather
    {
        get
        {
            return false;
        }
    }
}
