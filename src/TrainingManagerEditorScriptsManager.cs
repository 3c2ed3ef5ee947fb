using TellaDor;
using System;
using System.Collections.Generic;
using TrainingManager;

/// <summary>
/// Gives the scripts of one list of the exercise template being edited (runtime scripts, user vehicle scripts)
/// </summary>
public class TrainingManagerEditorScriptsManager
{
	private readonly Func<TmExercise, List<TMScript>> _scripts;
	private ExerciseTemplate _exerciseTemplate;

	public TrainingManagerEditorScriptsManager(Func<TmExercise, List<TMScript>> scripts)
	{
		_scripts = scripts;
	}

	public void Init(ExerciseTemplate et)
	{
		_exerciseTemplate = et;
	}

	public List<TMScript> GetItems()
	{
		return _scripts(_exerciseTemplate.TrainingManagerExercise);
	}
}
