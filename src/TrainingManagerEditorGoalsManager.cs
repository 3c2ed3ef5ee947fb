/*
 * Editor-side store for exercise goals, each with an alias and a repetition count. The goals live
 * in the Training Manager exercise of the template that Init must supply before any other call.
 */
using TellaDor;
using static TellaDor.Exercises;
using System;
using System.Collections.Generic;
using TrainingManager;

public class TrainingManagerEditorGoalsManager : ITrainingManagerEditorItemsManager<TMGoal, String>
{
    ExerciseTemplate _exerciseTemplate;

    public void Init(ExerciseTemplate et)
    {
        _exerciseTemplate = et;
    }

    public void SetItem(TMGoal item)
    {
    }

    /// <summary>
    /// Always creates and adds a new goal, without looking up an existing alias first.
    /// </summary>
    public TMGoal AddOrModify(string alias, int count)
    {
        TMGoal tmGoal = new TMGoal();
        tmGoal.Alias = alias;
        tmGoal.Repetitions = count;
        _exerciseTemplate.TrainingManagerExercise.AddGoal(tmGoal);
        return tmGoal;
    }

    public String AddOrModify(TMGoal item)
    {
        SetItem(item);
        return item.Alias;
    }

    public void AddOrModify(List<TMGoal> goals) {
        _exerciseTemplate.TrainingManagerExercise.AddGoals(goals);
    }

    public TMGoal GetItem(string alias)
    {
        return _exerciseTemplate.TrainingManagerExercise.GetGoal(alias);
    }

    public void DeleteItem(string alias)
    {
        _exerciseTemplate.TrainingManagerExercise.RemoveGoal(alias);
    }

    /// <summary>
    /// Returns 11 at the first alias found other than exactly once, and 0 otherwise, including when
    /// the goal list is null.
    /// </summary>
    public int Validate()
    {
        // Los TMGoal pasados por parámetro deben ser únicos o debe de estar vacíos
        if(ObjectUtil.IsNotNull(_exerciseTemplate.TrainingManagerExercise.Goals))
        {
            foreach(TMGoal tmGoal in _exerciseTemplate.TrainingManagerExercise.Goals)
            {
                if(!Unique(tmGoal.Alias))
                {
                    return 11;
                }
            }
        }

        return 0;
    }

    /// <summary>
    /// True only when exactly one goal has this alias; an alias with no match also gives false.
    /// </summary>
    public Boolean Unique(String name)
    {
        int count = 0;
        foreach(TMGoal tmAsset in _exerciseTemplate.TrainingManagerExercise.Goals)
        {
            if(tmAsset.Alias.Equals(name))
            {
                count++;
            }
        }
        if(count != 1)
        {
            return false;
        }

        return true;
    }
}
