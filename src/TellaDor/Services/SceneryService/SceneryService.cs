/*
 * Works out the exercise's scenery name and looks up each scenery setting type for it in the
 * injected ScenesDataSetting. It then writes the settings found as one ConfigurationSettings
 * through IConfigurationWritable, with itself as the writer. InitializeInScene does all this
 * synchronously and only then marks itself ready and raises OnServiceReady, so listeners find the
 * settings already written.
 */
using System;
using TellaDor.Configuration;
using TellaDor.Services.EnvironmentService;
using TellaDor.Services.EnvironmentService.PostProcessing;
using TellaDor.Services.EnvironmentService.Shadow;
using UnityEngine;
using Zenject;

namespace TellaDor.Services.SceneryService
{
    /// <summary>
    /// Scene service of the scenery of the exercise (its "SCENARIO" parameter, else the scenery of its configuration):
    /// makes the settings of that scenery (ScenesDataSetting) the scene's settings in the configuration, where the
    /// other scene services read them. A scenery that the settings don't know takes the DEFAULT one's.
    /// </summary>
    public class SceneryService : ISceneryService, IConfigurationSettingsWritter
    {
        [Inject] private ScenesDataSetting scenesData;
        [Inject] private IConfigurationWritable configurationWritable;
        [Inject] private IContextService context;

        private readonly string logTag = typeof(SceneryService).Name;

        public string ServiceName { get { return GetType().ToString(); } }
        public bool IsServiceReady { get; private set; }

        public event ServiceReady OnServiceReady;
        public event ServiceInitializationFailed OnServiceFailed;

        public void InitializeInScene(IExerciseConfiguration exerciseConfiguration)
        {
            string scenery = SceneryName(exerciseConfiguration);
            Debug.Log(logTag + " Scenery " + scenery);

            ConfigurationSettings settings = new ConfigurationSettings();
            AddSetting<BasicScenerySetting>(settings, scenery);
            AddSetting<CameraScenerySetting>(settings, scenery);
            AddSetting<VegetationSetting>(settings, scenery);
            AddSetting<TrafficSetting>(settings, scenery);
            AddSetting<TrafficSpeedsSetting>(settings, scenery);
            AddSetting<EnvironmentSetting>(settings, scenery);
            AddSetting<ShadowSetting>(settings, scenery);
            AddSetting<PostProcessingSetting>(settings, scenery);
            // Written before readiness is signalled, so services that wait for this one read the
            // new scenery settings.
            Write(settings);

            IsServiceReady = true;
            if (ObjectUtil.IsNotNull(OnServiceReady))
            {
                OnServiceReady(this);
            }
        }

        public void Write(IConfigurationSettings configurationSettings)
        {
            configurationWritable.Write(this, configurationSettings);
        }

        private string SceneryName(IExerciseConfiguration exerciseConfiguration)
        {
            string scenery;
            // The context's original parameters win. The configuration's Scenery is used only when
            // there is no SCENARIO key and the configuration is not null. If neither gives a name,
            // scenery stays null and falls to DEFAULT below.
            if (!context.OriginalExerciseParameteres.TryGetValue("SCENARIO", out scenery) && ObjectUtil.IsNotNull(exerciseConfiguration))
            {
                scenery = exerciseConfiguration.Scenery;
            }

            SceneryParams.TScenery known;
            // The case-insensitive parse turns the name into the enum's own spelling, so a
            // parameter "default" becomes DEFAULT. An unknown or null name also gives DEFAULT.
            return Enum.TryParse(scenery, true, out known) ? known.ToString() : SceneryParams.TScenery.DEFAULT.ToString();
        }

        private void AddSetting<T>(ConfigurationSettings settings, string scenery) where T : ScenerySetting
        {
            T setting = scenesData.GetSetting<T>(scenery);
            // A setting type the data lacks for this scenery is skipped, so that type is absent
            // from the written settings.
            if (ObjectUtil.IsNotNull(setting))
            {
                settings.SetSetting(setting);
            }
        }

        public void FinalizeInScene()
        {
            IsServiceReady = false;
        }

        public void OnExerciseEndInScene()
        {
        }
    }
}
