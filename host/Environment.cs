// What the project's assets hold for the environment of the simulation scene, built in code as the host builds the
// other assets: Testland's environment settings in its scenery settings (ScenesDataSetting), which the scenery service
// makes the scene's (EnvironmentSetting with one preset a modifier type: daytime, the weathers with one set an
// intensity, fog, oil, icy adherence, aquaplaning, degraded asphalt and wind; PostProcessingSetting with the profiles
// of each daytime; ShadowSetting with the shadow quality of each daytime); Enviro's sky as its asset holds it (the
// weather preset that it starts with, its wind zone); the environment events prefab that EnvironmentInstaller binds
// (the dust cloud that the instructor switches on, and with a snowplow the deformable snow's environment); a snowplow
// among the user vehicles (its SnowPlowDescriptor: one blade with the snow cleaner and the snow particles spawned on
// it, whose material follows the daytime and the weather; its graphic model holds a descriptor of its own, which the
// instructor post and the replay read, and the model and the particles are replay objects); the scene objects of Testland that react to the
// environment (its street lights, objects shown by a weather or an effect, ground pieces tagged "IcyLateral"); and the
// installer of the instructor's input proxies (PIInputProxyInstaller), whose EnvironmentInput and LocalWindInput turn
// the instructor's environment actions (Rewired's Environment and side-wind actions, which the instructor post sends
// to the simulator) into the environment service's and the physic environment service's commands. The scene's
// EnvironmentInstaller setting is the Unity environment; a scene with the Debug one (Type, set by a caller in code
// before the scene loads) has the debug environment service's prefab.
using System.Collections.Generic;
using System.Reflection;
using TellaDor.Services;
using TellaDor.Services.EnvironmentService;
using TellaDor.Services.EnvironmentService.PostProcessing;
using TellaDor.Services.EnvironmentService.Shadow;
using TellaDor.Services.SceneryService;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.Rendering.PostProcessing;
using VehicleDatabase.DataModel;
using VehicleFactory;
using Zenject;
using static TellaDor.Services.EnvironmentService.EnvironmentParams;

namespace TellaDor.Host
{
    public static class SceneEnvironment
    {
        // The weather preset that Enviro starts with: its fog density and wind strength.
        public const float SkyFogDensity = 0.001f;
        public const float SkyWindStrength = 0.1f;

        // The fog's extra density of the fog event and of the lights (FogModifier's DensityGlobalList).
        public const float FogEventDensity = 0.002f;
        public const float DipLightsFogDensity = 0.0004f;
        public const float BeamLightsFogDensity = 0.0008f;
        public const float FrontFogLightsFogDensity = 0.0003f;

        // The user vehicle key of the snowplow.
        public const string SnowPlow = "SNOWPLOW";

        // The scene's EnvironmentInstaller setting.
        public static EnvironmentInstaller.Settings.EnvironmentType Type = EnvironmentInstaller.Settings.EnvironmentType.Unity;

        // The simulation scene's part: Testland's environment settings, the sky's weather preset and wind zone, the
        // environment events prefab, and in the simulator the instructor's input proxies.
        public static void Build(GameObject contextObject, SceneContext context, EnvironmentInstaller environment, ScenesDataSetting scenesData)
        {
            var testland = (List<ScenerySetting>)typeof(ScenesDataModifier).GetField("_settings", BindingFlags.Instance | BindingFlags.NonPublic)
                .GetValue(scenesData.Setting[new ScenesDataKey(SceneryParams.TScenery.TESTLAND)]);
            testland.Add(EnvironmentSetting());
            testland.Add(PostProcessingSetting());
            testland.Add(ShadowSetting());

            environment.settings.environmentType = Type;
            if (Type == EnvironmentInstaller.Settings.EnvironmentType.Debug)
            {
                environment.environmentService = TellaDorHost.Prefab<DebugEnvironmentService>("DebugEnvironmentService");
            }
            string vehicle;
            ProjectContext.Instance.Container.Resolve<IContextService>().OriginalExerciseParameteres.TryGetValue("VEHICLE_TYPE", out vehicle);
            environment.environmentEvents = EnvironmentEvents(vehicle == SnowPlow);

            var sky = Object.FindObjectOfType<EnviroSkyMgr>();
            var preset = ScriptableObject.CreateInstance<EnviroWeatherPreset>();
            preset.name = "Clear Sky";
            preset.fogDensity = SkyFogDensity;
            preset.WindStrenght = SkyWindStrength;
            sky.Weather.currentActiveWeatherPreset = preset;
            sky.Components.windZone = new GameObject("WindZone").AddComponent<WindZone>();

            if (JALTALORMonoInstaller.SimMode.IsSimulationMode())
            {
                context.Installers.Add(contextObject.AddComponent<PIInputProxyInstaller>());
            }
        }

        // Testland's objects that react to the environment: two rows of street lamps (their light sets switched on
        // unless it is day), puddles shown while it rains, fog banks shown with the fog event, and two ground pieces
        // tagged "IcyLateral", which the icy adherence effect shows.
        public static void BuildSceneryObjects()
        {
            var streetLights = new GameObject("StreetLights");
            var lightSets = new LightSetController[2];
            for (var i = 0; i < lightSets.Length; i++)
            {
                lightSets[i] = new GameObject("LampRow" + (i + 1)).AddComponent<LightSetController>();
                lightSets[i].transform.SetParent(streetLights.transform, false);
                var lamps = new Light[2];
                for (var j = 0; j < lamps.Length; j++)
                {
                    lamps[j] = new GameObject("Lamp" + (j + 1)).AddComponent<Light>();
                    lamps[j].transform.SetParent(lightSets[i].transform, false);
                }
                TellaDorHost.SetSerializedField(lightSets[i], "lights", lamps);
            }
            TellaDorHost.SetSerializedField(streetLights.AddComponent<LightSetControllerByEnvironment>(), "lightSetController", lightSets);

            TellaDorHost.SetSerializedField(new GameObject("Puddles").AddComponent<ObjectsByEnv>(), "_modifier", TModifiers.RAINY);
            TellaDorHost.SetSerializedField(new GameObject("FogBanks").AddComponent<ObjectsByEnv>(), "_modifier", TModifiers.FOG);

            for (var i = 1; i <= 2; i++)
            {
                new GameObject("IcyLateral" + i).tag = "IcyLateral";
            }
        }

        // The presets of each modifier type.
        private static EnvironmentSetting EnvironmentSetting()
        {
            var setting = ScriptableObject.CreateInstance<EnvironmentSetting>();
            setting.name = "TestlandEnvironmentSetting";
            var modifiers = new List<ModifierEnvironment>
            {
                Daytime(), Preset<SunnyModifier>(), Preset<CloudyModifier>(), Rainy(), Icy(), Hail(), Snow(), Wind(),
                Preset<OilModifier>(("_oilIntensity", 0.8f), ("_covering", 0.5f)),
                Preset<IcyAdherentModifier>(("_icyAdherenceIntensity", 0.7f), ("_covering", 0.4f)),
                Preset<AquaplaningModifier>(("_wetAssetIntensity", 0.9f)),
                Preset<DegradedAsphaltModifier>(("_degradedAsphaltIntensity", 0.6f))
            };
            // The fog follows the lights of the user vehicle; in a replay those of the replay's vehicle (its
            // ReplayUserVehicleLightsPlayer: the replay's copies are made before the environment starts); on the
            // instructor post those of the followed vehicle (its VehicleLightsSync), which it doesn't have yet: there
            // the fog preset waits for it.
            if (!JALTALORMonoInstaller.SimMode.IsInstructorMode())
            {
                modifiers.Add(Fog());
            }
            TellaDorHost.SetSerializedField(setting, "_modifiers", modifiers);
            return setting;
        }

        private static T Preset<T>(params (string Field, object Value)[] fields) where T : ModifierEnvironment
        {
            var preset = ScriptableObject.CreateInstance<T>();
            preset.name = typeof(T).Name;
            preset.ConfigurationId = "Testland" + typeof(T).Name;
            foreach (var field in fields)
            {
                TellaDorHost.SetSerializedField(preset, field.Field, field.Value);
            }
            return preset;
        }

        // The hour and the artificial light (street and building lights on) of each daytime.
        private static DaytimeModifier Daytime()
        {
            var daytime = Preset<DaytimeModifier>();
            var hours = new Dictionary<TDaytime, (float Hour, float Light)>
            {
                { TDaytime.DAWN, (7f, 1f) }, { TDaytime.DAY, (13f, 0f) }, { TDaytime.DUSK, (19.5f, 1f) }, { TDaytime.NIGHT, (23f, 1f) }
            };
            foreach (var hour in hours)
            {
                daytime.Dictionary[hour.Key].DaytimeHour = hour.Value.Hour;
                daytime.Dictionary[hour.Key].ArtificialLight = hour.Value.Light;
            }
            return daytime;
        }

        // The sets of the precipitations, one an intensity (NONE, LOW, MODERATE, HIGH).
        private static readonly float[] Amounts = { 0f, 0.3f, 0.6f, 1f };

        private static RainyModifier Rainy()
        {
            var rainy = Preset<RainyModifier>();
            for (var i = 0; i < Amounts.Length; i++)
            {
                var set = rainy.SetsModifier[i];
                set._rainIntensity = Amounts[i];
                TellaDorHost.SetSerializedField(set, "_wetAssetIntensity", Amounts[i]);
                TellaDorHost.SetSerializedField(set, "_weatherParticles", i > 0);
                TellaDorHost.SetSerializedField(set, "_microsplatWaterProperties", new MicrosplatWaterModifier.MicrosplatWaterProperties
                {
                    puddle_params = new Vector2(Amounts[i], 0.5f), stream_max = Amounts[i] / 2f, rain_intensity = Amounts[i]
                });
            }
            return rainy;
        }

        private static HailModifier Hail()
        {
            var hail = Preset<HailModifier>();
            for (var i = 0; i < Amounts.Length; i++)
            {
                TellaDorHost.SetSerializedField(hail.SetsModifier[i], "_hailIntensity", Amounts[i]);
                TellaDorHost.SetSerializedField(hail.SetsModifier[i], "_wetAssetIntensity", Amounts[i] / 2f);
                TellaDorHost.SetSerializedField(hail.SetsModifier[i], "_weatherParticles", i > 0);
            }
            return hail;
        }

        private static SnowModifier Snow()
        {
            var snow = Preset<SnowModifier>();
            for (var i = 0; i < Amounts.Length; i++)
            {
                TellaDorHost.SetSerializedField(snow.SetsModifier[i], "_snowIntensity", Amounts[i]);
                TellaDorHost.SetSerializedField(snow.SetsModifier[i], "_winterIntensity", Amounts[i]);
                TellaDorHost.SetSerializedField(snow.SetsModifier[i], "_snowConeIntensity", Amounts[i] / 2f);
                TellaDorHost.SetSerializedField(snow.SetsModifier[i], "_microsplatSnowProperties",
                    new MicrosplatSnowModifier.MicrosplatSnowProperties { snow_minmax_height = new Vector2(-10f, 100f * (1f - Amounts[i])) });
                TellaDorHost.SetSerializedField(snow.SetsModifier[i], "_microsplatParticulateProperties",
                    new MicrosplatParticulateModifier.MicrosplatParticulateProperties { snow_particulate_strength = Amounts[i] });
            }
            return snow;
        }

        private static IcyModifier Icy()
        {
            return Preset<IcyModifier>(("_icyIntensity", 0.75f),
                ("_microsplatSnowProperties", new MicrosplatSnowModifier.MicrosplatSnowProperties { snow_minmax_height = new Vector2(-10f, 60f) }),
                ("_microsplatParticulateProperties", new MicrosplatParticulateModifier.MicrosplatParticulateProperties { wind_particulate_strength = 0.2f, snow_particulate_strength = 0.4f }));
        }

        // The fog of each weather and intensity: its event's density, and what the dipped and full beams add and the
        // front fog lights take away.
        private static FogSetting Fog()
        {
            var fog = Preset<FogSetting>();
            foreach (var modifier in fog.Setting.Values)
            {
                modifier.DensityGlobalList = new[] { 0f, FogEventDensity, DipLightsFogDensity, BeamLightsFogDensity, FrontFogLightsFogDensity };
            }
            return fog;
        }

        // The wind's strength of each intensity and its rotation (Enviro's wind zone) of each direction (NORTH, SOUTH,
        // EAST, WEST).
        private static WindModifier Wind()
        {
            var wind = Preset<WindModifier>();
            var directions = new List<Vector3> { new Vector3(0f, 0f, 0f), new Vector3(0f, 180f, 0f), new Vector3(0f, 90f, 0f), new Vector3(0f, 270f, 0f) };
            for (var i = 0; i < Amounts.Length; i++)
            {
                TellaDorHost.SetSerializedField(wind.SetsModifier[i], "_intensityWind", Amounts[i]);
                TellaDorHost.SetSerializedField(wind.SetsModifier[i], "_directionWind", directions);
            }
            return wind;
        }

        // The post-processing profiles of each daytime: the main camera's, and at night the mirrors' too.
        private static PostProcessingSetting PostProcessingSetting()
        {
            var setting = ScriptableObject.CreateInstance<PostProcessingSetting>();
            setting.name = "TestlandPostProcessingSetting";
            setting.PostProcessingBy = TellaDor.Services.EnvironmentService.PostProcessing.PostProcessingSetting.PostProcessingType.DAYTIME;
            foreach (var profile in setting.Setting)
            {
                profile.Value.MainPostProcessingProfile = Profile("MainPostProcessing" + profile.Key.Daytime);
                if (profile.Key.Daytime == TDaytime.NIGHT)
                {
                    profile.Value.RearviewPostProcessingProfile = Profile("RearviewPostProcessing" + profile.Key.Daytime);
                }
            }
            return setting;
        }

        private static GameObject Profile(string name)
        {
            var profile = UnityHost.CreatePrefab(name);
            profile.AddComponent<PostProcessVolume>();
            return profile;
        }

        // The shadow distance and cascades of each daytime (fewer at night), and what a tunnel adds to the distance.
        private static ShadowSetting ShadowSetting()
        {
            var setting = ScriptableObject.CreateInstance<ShadowSetting>();
            setting.name = "TestlandShadowSetting";
            setting.TunnelDistanceMultiplier = 50f;
            var values = new Dictionary<TDaytime, (float Distance, ShadowCascades Cascades)>
            {
                { TDaytime.DAWN, (100f, ShadowCascades.TwoCascades) }, { TDaytime.DAY, (150f, ShadowCascades.FourCascades) },
                { TDaytime.DUSK, (100f, ShadowCascades.TwoCascades) }, { TDaytime.NIGHT, (40f, ShadowCascades.NoCascades) }
            };
            foreach (var value in values)
            {
                var shadow = setting.Setting[new ShadowKey(value.Key)];
                shadow.ShadowDistance = value.Value.Distance;
                shadow.ShadowCascades = value.Value.Cascades;
                shadow.ShadowCascade2Split = 0.25f;
                shadow.ShadowCascade4Split = new Vector3(0.07f, 0.2f, 0.47f);
            }
            return setting;
        }

        // The environment events of the scene (EnvironmentComponents instantiates them under the environment service):
        // the dust cloud event with its dust cloud prefab (a network object with its particle system), which it spawns
        // on the user vehicle; with a snowplow, the deformable snow surfaces' environment.
        private static GameObject EnvironmentEvents(bool snowPlow)
        {
            var events = UnityHost.CreatePrefab("EnvironmentEvents");
            var dustCloud = UnityHost.CreatePrefab("DustCloud");
            dustCloud.AddComponent<NetworkIdentity>();
            var particles = UnityHost.BuildAsset(() => new GameObject("DustParticles"));
            particles.AddComponent<ParticleSystem>();
            particles.transform.SetParent(dustCloud.transform, false);
            var dust = UnityHost.BuildAsset(() => new GameObject("DustCloudEnvironment")).AddComponent<DustCloudEnvironment>();
            dust.transform.SetParent(events.transform, false);
            TellaDorHost.SetSerializedField(dust, "_dustCloud", dustCloud.AddComponent<DustCloud>());
            if (snowPlow)
            {
                UnityHost.BuildAsset(() => new GameObject("DeformableSurfaceEnvironment")).AddComponent<DeformableSurfaceEnvironment>().transform.SetParent(events.transform, false);
                // The snow's common bundle that it loads (its content, which it doesn't use, a blank asset).
                UnityHost.AddResource("xx_xx_smp/snowcommon/SnowCommon", UnityHost.CreatePrefab("SnowCommon"));
            }
            return events;
        }

        // The snowplow (a user vehicle of the database under the key SNOWPLOW): the truck's physics vehicle and the
        // snowplow's parts: one blade (its bones, the snow cleaner and the snow particles spawned on them), the point
        // that the deformable surface is cast from. Its snow particles' material is the day's, the night's (at night)
        // or the snowfall's (while it snows).
        public static void AddSnowPlow(GameObject databasePrefab)
        {
            var user = UserVehicles.AddUserVehicle(databasePrefab, "SnowPlow", SnowPlow);

            var root = UserVehicles.MotorVehicleRoot("SnowPlow");
            var descriptor = UnityHost.BuildAsset(() => new GameObject("SnowPlowParts")).AddComponent<SnowPlowDescriptor>();
            descriptor.transform.SetParent(root.transform, false);
            var bones = UnityHost.BuildAsset(() => new GameObject("BladeBones")).transform;
            bones.SetParent(descriptor.transform, false);
            bones.localPosition = new Vector3(0f, 0.3f, 4f);
            descriptor.surfaceCastPosition = bones;
            var cleaner = UnityHost.CreatePrefab("SnowCleaner");
            cleaner.AddComponent<NetworkIdentity>();
            cleaner.AddComponent<AttachToSnowPlowVehicleSync>();
            var particles = UnityHost.CreatePrefab("BladeSnowParticles");
            particles.AddComponent<ParticleSystem>();
            particles.AddComponent<Renderer>().sharedMaterial = new Material(Shader.Find("Particles/Standard")) { name = "SnowParticlesDay" };
            var configuration = particles.AddComponent<ParticleSystemEnvironmentConfiguration>();
            configuration.particleSystemMaterialConfigurations = new[] { ParticleMaterial(TDaytime.NIGHT, null, "SnowParticlesNight"), ParticleMaterial(null, TWeather.SNOW, "SnowParticlesSnowfall") };
            descriptor.snowPlowObjects.Add(new SnowPlowDescriptor.SnowPlowObjects
            {
                _bones = bones,
                _cleaners = cleaner,
                _particleSystem = new BladeParticleSystem { particleSystemGO = particles, bladePosition = BladeParticleSystem.BladePosition.Right }
            });

            var model = UnityHost.CreatePrefab("SnowPlowModel3D");
            model.AddComponent<NetworkIdentity>();
            model.AddComponent<VehicleMeshDescriptor>().mainSkinnedMesh = model.AddComponent<SkinnedMeshRenderer>();
            UnityHost.BuildAsset(() => new GameObject("Lights")).AddComponent<VehicleLightsDescriptor>().transform.SetParent(model.transform, false);
            SceneServices.RigidTruckPivots(model);
            // The model's own descriptor (what the instructor post and the replay read from the graphic vehicle): its
            // blade's bones, the same cleaner and particles. The model and the particles are replay objects.
            var graphic = model.AddComponent<SnowPlowDescriptor>();
            var graphicBones = UnityHost.BuildAsset(() => new GameObject("BladeBones")).transform;
            graphicBones.SetParent(model.transform, false);
            graphicBones.localPosition = bones.localPosition;
            graphic.surfaceCastPosition = graphicBones;
            graphic.snowPlowObjects.Add(new SnowPlowDescriptor.SnowPlowObjects { _bones = graphicBones, _cleaners = cleaner, _particleSystem = descriptor.snowPlowObjects[0]._particleSystem });
            ReplayObjects.MachineModel(model);
            ReplayObjects.Register(particles, "3b4c5d6e7f8a4b9c8d0e1f2a3b4c5d6e", "Vehicles/BladeSnowParticles");
            var pieces = databasePrefab.GetComponent<VehiclePiecesCollection>();
            pieces.UserVehicles.Add(new UserVehiclePieceCollection { id = user.id });
            pieces.MotorVehicles.Add(new MotorVehiclePieceCollection { id = user.motorVehicleId, rootPrefab = root, model3DPrefab = model, rearviewPivotsPrefab = ReplayObjects.RigidTruckRearviewPivots() });
        }

        // A material of the particles for a daytime or a weather.
        private static ParticleSystemMaterialConfiguration ParticleMaterial(TDaytime? daytime, TWeather? weather, string material)
        {
            var configuration = new ParticleSystemMaterialConfiguration { material = new Material(Shader.Find("Particles/Standard")) { name = material } };
            TellaDorHost.SetSerializedField(configuration, "setDaytime", daytime.HasValue);
            TellaDorHost.SetSerializedField(configuration, "daytime", daytime.GetValueOrDefault());
            TellaDorHost.SetSerializedField(configuration, "setWeather", weather.HasValue);
            TellaDorHost.SetSerializedField(configuration, "weather", weather.GetValueOrDefault());
            return configuration;
        }
    }
}
