using TellaDor;
using static TellaDor.Exercises;
using System;
using System.Collections.Generic;
using UnityEngine;
using TrainingManager;

/// <summary>
/// Keeps the exercise's TMAsset list and the scene objects registered for script checks. Init must
/// run before any other call.
/// </summary>
public class TrainingManagerEditorAssetsManager : ITrainingManagerEditorAssetsManager<TMAsset, int>, IAssetManagerContainer
{
	ExerciseTemplate _exerciseTemplate;

	public void Init(ExerciseTemplate et) {
		_exerciseTemplate = et;
	}

	/// <summary>
	/// Modifies the asset when its Id already exists, otherwise adds it.
	/// </summary>
	public void SetItem(TMAsset item) {
		TMAsset oldItem = _exerciseTemplate.TrainingManagerExercise.GetAsset(item.Id);
		if(ObjectUtil.IsNotNull(_exerciseTemplate.TrainingManagerExercise.GetAsset(item.Id))) {
			_exerciseTemplate.TrainingManagerExercise.ModifyAsset(item, oldItem);
		} else {
			_exerciseTemplate.TrainingManagerExercise.AddAsset(item);
		}
	}

	/// <summary>
	/// A fresh Id is generated every time, so this path adds rather than modifies in practice.
	/// </summary>
	public int AddOrModify(string name, string guid, Vector3 position, Vector3 rotation, Vector3 scale, Boolean enabled) {
		TMAsset tmAsset = new TMAsset();
		InitializeAsset(tmAsset, name, guid, position, rotation, scale, enabled);
		SetItem(tmAsset);
		return tmAsset.Id;
	}

	private void InitializeAsset(TMAsset tmAsset, string name, string guid, Vector3 position, Vector3 rotation, Vector3 scale, Boolean enabled) {
		// The Id is the 32-bit hash of a new Guid.
		tmAsset.Id = Guid.NewGuid().GetHashCode();
		tmAsset.Name = GenerateName(name);
		// Prefab keeps the raw name; Name gets the numbered suffix.
		tmAsset.Prefab = name;
        tmAsset.Guid = guid;
		tmAsset.Position = position;
		tmAsset.Angle = rotation;
		tmAsset.Size = scale;
		tmAsset.Enabled = enabled;
	}

	private string GenerateName(string baseName) {
		// Tries baseName_0 up to baseName_Count. At most Count names are taken, so one of these
		// Count+1 candidates is always free. For example, with "Tree_0" and "Tree_1" taken, the
		// result is "Tree_2".
		for(int i = 0; i <= _exerciseTemplate.TrainingManagerExercise.Assets.Count; i++) {
			string str = baseName + "_" + i;
			if(CanUseName(str)) return str;
		}
		return baseName;
	}

	private Boolean CanUseName(string name) {
		foreach(TMAsset tmArchivo in _exerciseTemplate.TrainingManagerExercise.Assets) {
			if(tmArchivo.Name.Equals(name)) {
				return false;
			}
		}
		return true;
	}

	public int AddOrModify(TMAsset item) {
		SetItem(item);
		return item.Id;
	}

	public TMAsset GetItem(int id) {
		return _exerciseTemplate.TrainingManagerExercise.GetAsset(id);
	}

	public void DeleteItem(int id) {
		_exerciseTemplate.TrainingManagerExercise.RemoveAsset(id);
	}

	private List<GameObject> objectList = new List<GameObject>();

	/// <summary>
	/// Returns 10 for a duplicated asset name, 21 when a registered object has script errors, and 0
	/// otherwise.
	/// </summary>
	public int Validate() {
		// Los TMAssets pasados por parámetro deben ser únicos o debe de estar vacíos
		foreach(TMAsset tmAsset in _exerciseTemplate.TrainingManagerExercise.Assets) {
			if(!Unique(tmAsset.Name)) {
				return 10;
			}
		}

		// Los objetos con tipo Structure deben tener script y el script no debe de tener errores de compilación
		if(!IsScriptsCodeOK())
		{
			return 21;
		}
		
		return 0;
	}

	private bool IsScriptsCodeOK()
	{
		foreach(GameObject item in objectList)
		{
			// Each registered object must carry an ItemController in its children.
			if(!item.GetComponentInChildren<ItemController>().IsScriptsCodeOK())
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Returns the name of the first structure with wrong script, or an empty string if all scripts are ok
	/// </summary>
	/// <returns></returns>
	public string FirstWrongItem()
	{
		foreach(GameObject item in objectList)
		{
			// Each registered object is expected to carry an AssetController in its children.
			AssetController ac = item.GetComponentInChildren<AssetController>();
			if(!ac.IsScriptsCodeOK())
			{
				return ac.Asset.Name;
			}
		}
		return string.Empty;
	}

	/// <summary>
	/// Determina si el nombre del asset pasado por parámetro es único en el contexto del ejercicio procesado.
	/// </summary>
	/// <param name="name">Nombre del asset de la lista de assets asociados al ejercicio</param>
	/// <returns>TRUE si el asset es único, en otro caso devuelve FALSE</returns>
	public Boolean Unique(String name) {
		// Case-sensitive exact match. The result is true only for exactly one occurrence, so both
		// 0 and 2+ return false.
		int count = 0;
		foreach(TMAsset tmArchivo in _exerciseTemplate.TrainingManagerExercise.Assets) {
			if(tmArchivo.Name.Equals(name)) {
				count++;
			}
		}
		if(count != 1) {
			return false;
		}

		return true;
	}

	/// <summary>
	/// Registered objects feed the script validation and SaveScripts.
	/// </summary>
	public void AddObject(GameObject gameObject) {
		objectList.Add(gameObject);
	}

	public void RemoveObject(GameObject gameObject) {
		objectList.Remove(gameObject);
	}

	public void ClearObjectList() {
		objectList.Clear();
	}

	public void SaveScripts() {
		foreach(GameObject go in objectList) {
			go.GetComponentInChildren<ItemController>().SaveScripts();
		}
	}
}
