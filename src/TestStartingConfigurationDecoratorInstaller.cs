/*
 * Fills the resolved context service with fixed test identity values for the simulator, student
 * and instructor, then optionally hands the serialized parameters to ValidateParameters. It binds
 * nothing and only changes the shared context during installation. IContextService must already be
 * resolvable, and its current student and instructor objects must exist.
 */
using System.Collections.Generic;
using Zenject;
using TellaDor;
using TellaDor.Configuration;
using TellaDor.Services;
using UnityEngine;

public class TestStartingConfigurationDecoratorInstaller : MonoInstaller
{
    IExerciseConfiguration exerciseConf;

    [SerializeField]
    private bool _overrideParameters;

    [SerializeField]
    List<TestExerciseConfigurationInstaller.KeyValue> _exerciseParameters;

    IContextService context;
    public override void InstallBindings()
    {
        context = Container.Resolve<IContextService>();

        // ScriptableObject.CreateInstance is how Unity creates this asset type at runtime; the new
        // object replaces any simulator info already set.
        context.CurrentSimulatorInfo = ScriptableObject.CreateInstance<SimulatorInfo>();
        context.CurrentSimulatorInfo.SerialNumber = "jaltalor_dev_tester";
        context.CurrentSimulatorInfo.HWID = "CZC4065T61";
        context.CurrentSimulatorInfo.IP = "192_168_1_119";

        context.CurrentStudent.ID = "CurrentStudent_ID";
        context.CurrentStudent.FingerprintBase64JPG = "CurrentStudent_FingerprintBase64JPG";
        context.CurrentStudent.FingerprintBase64WSQ = "CurrentStudent_FingerprintBase64WSQ";
        context.CurrentStudent.FingerprintTextFIR = "CurrentStudent_FingerprintTextFIR";

        context.CurrentInstructor.ID = "CurrentInstructor_ID";
        context.CurrentInstructor.FingerprintBase64JPG = "CurrentInstructor_FingerprintBase64JPG";
        context.CurrentInstructor.FingerprintBase64WSQ = "CurrentInstructor_FingerprintBase64WSQ";
        context.CurrentInstructor.FingerprintTextFIR = "CurrentInstructor_FingerprintTextFIR";

        OverrideExerciseParameters();
    }

    void OverrideExerciseParameters()
    {
        if (_overrideParameters)
        {

            var exerciseParametersDict = new Dictionary<string, string>();

            // Duplicate keys keep the first value, so entries A=1 then A=2 leave A=1; nothing is
            // validated when overriding is off.
            foreach (var item in _exerciseParameters)
            {
                if (!exerciseParametersDict.ContainsKey(item.key))
                {
                    exerciseParametersDict.Add(item.key, item.value);
                }
            }
            context.ValidateParameters(exerciseParametersDict);
        }
    }
}
