/*
 * Supplies test-scene exercise data: an ExerciseConfiguration built from the serialized template
 * and a key/value parameter dictionary. Both are bound only for injection into
 * SceneExerciseConfigurationPlugin, under the ids "testConfiguration" and "testParameters". The
 * dictionary is filled before it is bound and stays empty unless overriding is enabled.
 */
using System.Collections.Generic;
using Zenject;
using TellaDor;
using TellaDor.Services;
using TellaDor.Services.Orchestrator.Plugins;
using UnityEngine;


public class TestExerciseConfigurationInstaller : MonoInstaller
{
    [System.Serializable]
    public class Settings
    {
        public bool overrideExerciseParameters;
        [ConstPopup(typeof( VehicleDatabase.UserVehicleId))]
        public int userVehicleId;
    }

    public Settings settings;

    public List<KeyValue> exerciseParameters;

    [SerializeField]
    ExerciseTemplate template;

    [Inject]
    private IVehicleDatabaseService vehicledb;

    IExerciseConfiguration exerciseConf;

    Dictionary<string, string> exerciseParametersDict;
    public override void InstallBindings()
    {
        exerciseConf = new ExerciseConfiguration(template);
        Container.BindInstance(exerciseConf).WithId("testConfiguration").AsSingle().WhenInjectedInto<SceneExerciseConfigurationPlugin>();
        exerciseParametersDict = new Dictionary<string, string>();
        OverrideExerciseParameters();
        Container.BindInstance(exerciseParametersDict, false).WithId("testParameters").AsSingle().WhenInjectedInto<SceneExerciseConfigurationPlugin>();
       
    }

    void OverrideExerciseParameters()
    {
        if (settings.overrideExerciseParameters)
        {
            // Maps the chosen vehicle id to a menu key through the injected vehicle database and
            // adds it as VEHICLE_TYPE after the serialized entries.
            var vehicleMenukey = vehicledb.GetMenuKeyFromId(settings.userVehicleId);
            exerciseParameters.Add(new KeyValue("VEHICLE_TYPE", vehicleMenukey));
            foreach (var item in exerciseParameters)
            {
                // The first occurrence of a key wins, so a VEHICLE_TYPE already in the serialized
                // list keeps its value over the appended one.
                if (!exerciseParametersDict.ContainsKey(item.key))
                {
                    exerciseParametersDict.Add(item.key, item.value);
                }
            }
        }
    }
     
    [System.Serializable]
    public class KeyValue
    {
        public KeyValue(string key, string value)
        {
            this.key = key;
            this.value = value;
        }
        
        public string key;
        public string value;
    }
}
