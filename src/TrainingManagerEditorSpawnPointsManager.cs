/*
 * Stores, reads and deletes the spawn points of the exercise template given to Init, keyed by Id,
 * and keeps a list of scene objects whose ItemController scripts it saves on request. Init must
 * come first, because every item method reads the stored template.
 */
using TellaDor;
using System;
using System.Collections.Generic;
using UnityEngine;
using TrainingManager;

public class TrainingManagerEditorSpawnPointsManager : ITrainingManagerEditorItemsManager<TMSpawnPoint, int>, IAssetManagerContainer
{
	private ExerciseTemplate _exerciseTemplate;
	private List<GameObject> objectList = new List<GameObject>();

	public void Init(ExerciseTemplate et)
	{
		_exerciseTemplate = et;
	}

	public void SetItem(TMSpawnPoint item)
	{
		// An Id already in the exercise replaces that point through ModifySpawnPoint; any other Id
		// is added.
		TMSpawnPoint oldItem = _exerciseTemplate.TrainingManagerExercise.GetSpawnPoint(item.Id);
		if(ObjectUtil.IsNotNull(oldItem))
		{
			_exerciseTemplate.TrainingManagerExercise.ModifySpawnPoint(item, oldItem);
		}
		else
		{
			_exerciseTemplate.TrainingManagerExercise.AddSpawnPoint(item);
		}
	}

	public int AddOrModify(TMSpawnPoint item)
	{
		SetItem(item);
		return item.Id;
	}

	public TMSpawnPoint GetItem(int id)
	{
		return _exerciseTemplate.TrainingManagerExercise.GetSpawnPoint(id);
	}

	public void DeleteItem(int id)
	{
		_exerciseTemplate.TrainingManagerExercise.RemoveSpawnPoint(id);
	}

	/// <summary>
	/// Determina si el nombre del spawnpoint pasado por parámetro es único en el contexto del ejercicio procesado.
	/// </summary>
	public Boolean Unique(String name)
	{
		int count = 0;
		foreach(TMSpawnPoint spawnPoint in _exerciseTemplate.TrainingManagerExercise.SpawnPoints)
		{
			if(spawnPoint.Name.Equals(name))
			{
				count++;
			}
		}

		// Unique means exactly one case-sensitive match, so a name not yet stored gives false, and
		// a stored point's own name counts as its one match.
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
		// Each registered object must carry an ItemController.
		foreach(GameObject go in objectList)
		{
			go.GetComponent<ItemController>().SaveScripts();
		}
	}
}
