/*
 * Stores, reads and deletes the triggers of the exercise template given to Init, keyed by Id, and
 * keeps a list of scene objects whose ItemController scripts it saves on request. Init must come
 * first, because every item method reads the stored template.
 */
using TellaDor;
using System;
using System.Collections.Generic;
using UnityEngine;
using TrainingManager;

public class TrainingManagerEditorTriggersManager : ITrainingManagerEditorItemsManager<TMTrigger, int>, IAssetManagerContainer
{
	private ExerciseTemplate _exerciseTemplate;
	private List<GameObject> objectList = new List<GameObject>();

	public void Init(ExerciseTemplate et)
	{
		_exerciseTemplate = et;
	}

	public void SetItem(TMTrigger item)
	{
		// An Id already in the exercise replaces that trigger through ModifyTrigger; any other Id
		// is added.
		TMTrigger oldItem = _exerciseTemplate.TrainingManagerExercise.GetTrigger(item.Id);
		if(ObjectUtil.IsNotNull(oldItem))
		{
			_exerciseTemplate.TrainingManagerExercise.ModifyTrigger(item, oldItem);
		}
		else
		{
			_exerciseTemplate.TrainingManagerExercise.AddTrigger(item);
		}
	}

	public int AddOrModify(TMTrigger item)
	{
		SetItem(item);
		// The Id is returned as the caller gave it; nothing here assigns one.
		return item.Id;
	}

	public TMTrigger GetItem(int id)
	{
		return _exerciseTemplate.TrainingManagerExercise.GetTrigger(id);
	}

	public void DeleteItem(int id)
	{
		_exerciseTemplate.TrainingManagerExercise.RemoveTrigger(id);
	}

	/// <summary>
	/// Determina si el nombre del trigger pasado por parámetro es único en el contexto del ejercicio procesado.
	/// </summary>
	public Boolean Unique(String name)
	{
		int count = 0;
		foreach(TMTrigger trigger in _exerciseTemplate.TrainingManagerExercise.Triggers)
		{
			if(trigger.Name.Equals(name))
			{
				count++;
			}
		}

		// Exactly one case-sensitive match is needed, so a name absent from the triggers gives
		// false.
		return count == 1;
	}

	public void AddObject(GameObject gameObject)
	{
		objectList.Add(gameObject);
	}

	public void RemoveObject(GameObject gameObject)
	{
		objectList.Remove(gameObject);
	}

	public void ClearObjectList()
	{
		objectList.Clear();
	}

	public void SaveScripts()
	{
		foreach(GameObject go in objectList)
		{
			go.GetComponent<ItemController>().SaveScripts();
		}
	}
}
