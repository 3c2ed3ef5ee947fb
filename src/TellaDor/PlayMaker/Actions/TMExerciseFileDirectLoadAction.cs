/*
 * Loads a training manager exercise from the path stored in the context variable "TMFilePath"
 * after setting "ExerciseType" to true. It then routes the exercise. When no parameter offers a
 * choice, its values are filled in and nextEvent goes to confirmation. Otherwise the configuration
 * is wrapped in screen data stored in ExerciseInfo and nextEvent goes to configuration.
 */
using HutongGames.PlayMaker;
using TellaDor.Configuration;
using TellaDor.Container;
using TellaDor.Services;
using TellaDor.Services.TrainingManager;
using TellaDor.Training.Exercise;
using System.Linq;
using UnityEngine;
using Zenject;


namespace TellaDor.PlayMaker.Actions
{
    public class TMExerciseFileDirectLoadAction : InteropFsmStateAction
    {
        [Inject]
        private ITrainingManagerGlobalService TrainingManagerGlobalService;

        [UIHint(UIHint.Variable)]
        public FsmEvent eventSendToConfirmation;

        [UIHint(UIHint.Variable)]
        public FsmEvent eventSendToConfiguration;

        public FsmObject ExerciseInfo;

        public override void ExecuteInteropOperation()
        {
            Debug.Log("Loading training manager exercise");
            ContextService.SetVariableValue("ExerciseType", true);
            string path = ContextService.GetVariableValue<string>("TMFilePath");
            IExerciseTemplate template = TrainingManagerGlobalService.LoadExercise(path);

            // A parameter needs configuring only when it offers more than one value. For example,
            // value counts 1 and 1 give false and lead to confirmation, while a parameter with 3
            // values leads to configuration. An empty parameter list also gives false.
            bool areValuesToConfig = template.Parameters.Any(x => x.values.Length > 1);
            if (!areValuesToConfig)
            {
                FillValuesFromTrainingManagerExercise(template);
                nextEvent = eventSendToConfirmation;
            }
            else
            {
                IExerciseConfiguration config = new ExerciseConfiguration(template);
                FreePracticeScreenData _fpsd = new FreePracticeScreenData() { ExerciseConfiguration = config };
                ExerciseInfo.Value = _fpsd;
                nextEvent = eventSendToConfiguration;
            }
        }
    }
}
