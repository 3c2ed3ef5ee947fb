/*
 * Button bound to one exercise. ApplyData fills its name, ID, description, type icon and pass/fail
 * marks from an Exercise. Selecting it publishes exerciseData to the event hub. Sending its FSM
 * event stores the exercise ID in the context service under "ExerciseID".
 */
using UnityEngine;
using TellaDor.HUD;
using HutongGames.PlayMaker;
using TellaDor.Services;
using Zenject;

public class HButtonExerciseAction : HFsmEventButton
{
    [Inject]
    private IContextService _contextService;

    [SerializeField]
    protected ExerciseInfo exerciseData;

    protected override void SendData(PlayMakerFSM playMakerFsm)
    {
        _contextService.SetVariableValue<string>("ExerciseID", exerciseData.ID);
    }
    public override void ProcessOnSelect()
    {
        // Switch the description according this button
        eventHUB.Publish(exerciseData);
    }

    public override void ApplyData(object data)
    {
        TellaDor.Exercises.Exercise _data = (TellaDor.Exercises.Exercise)data;

        if (_data == null)
            return;

        exerciseData.Name.text = _data.Name;
        exerciseData.ID = _data.ID;
        exerciseData.Description = _data.Description;

        // A type of "0" hides the type image. Any other value leaves the image in whatever state
        // it already had.
        if (_data.Type.Equals("0"))
            exerciseData.Type.enabled = false;

        // Examples: "5" shows the passed mark, "0" shows the not-passed mark, and "-1" or null
        // hides both.
        if (ObjectUtil.IsNotNull(_data.Calification) && int.Parse(_data.Calification) >= 0)
        {
            exerciseData.PassedCalification.enabled = int.Parse(_data.Calification) > 0;
            exerciseData.NoPassedCalification.enabled = !exerciseData.PassedCalification.enabled;
        }
        else
        {
            exerciseData.PassedCalification.enabled = false;
            exerciseData.NoPassedCalification.enabled = false;
        }
    }

    protected override void SetValues()
    {
    }

    public new static string ToString()
    {
        return typeof(HButtonExerciseAction).ToString();
    }
}
