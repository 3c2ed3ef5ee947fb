/*
 * Editor-side store for the LogSim assets of a Training Manager exercise, plus a list of the scene
 * objects that carry their scripts. Init supplies the template that every item method reads and
 * writes. AddOrModify creates or updates entries by id and gives new assets a unique name.
 * Validate checks name uniqueness and then the scripts of the registered objects, which AddObject,
 * RemoveObject and ClearObjectList keep in step with the scene.
 */
using TellaDor;
using static TellaDor.Exercises;
using System;
using System.Collections.Generic;
using UnityEngine;
using TrainingManager;

public class TrainingManagerEditorLogSimAssetsManager : ITrainingManagerEditorAssetsManager<TMLogSimAsset, int>, IAssetManagerContainer
{
	ExerciseTemplate _exerciseTemplate;

    public void Init(ExerciseTemplate et)
    {
        _exerciseTemplate = et;
    }

    /// <summary>
    /// Replaces the stored asset with the same id when one exists; otherwise appends the item.
    /// </summary>
    public void SetItem(TMLogSimAsset item)
    {
        TMLogSimAsset oldItem = _exerciseTemplate.TrainingManagerExercise.GetLogSimAsset(item.Id);
        if(ObjectUtil.IsNotNull(_exerciseTemplate.TrainingManagerExercise.GetLogSimAsset(item.Id)))
        {
            _exerciseTemplate.TrainingManagerExercise.ModifyLogSimAsset(item, oldItem);
        }
        else
        {
            _exerciseTemplate.TrainingManagerExercise.AddLogSimAsset(item);
        }
    }

    /// <summary>
    /// Builds a new asset with a fresh id and a generated name, stores it through SetItem and
    /// returns the id; Prefab keeps the raw name.
    /// </summary>
    public int AddOrModify(string name, string guid, Vector3 position, Vector3 rotation, Vector3 scale, Boolean enabled)
    {
        TMLogSimAsset tmLogSimAsset = new TMLogSimAsset();
        InitializeLogSimAsset(tmLogSimAsset, name, guid, position, rotation, scale, enabled);
        SetItem(tmLogSimAsset);
        return tmLogSimAsset.Id;
    }

    private void InitializeLogSimAsset(TMLogSimAsset tmLogSimAsset, string name, string guid, Vector3 position, Vector3 rotation, Vector3 scale, Boolean enabled)
    {
        // The id is the hash of a new Guid, an arbitrary int that may be negative.
        tmLogSimAsset.Id = Guid.NewGuid().GetHashCode();
        tmLogSimAsset.Name = GenerateName(name);
        tmLogSimAsset.Prefab = name;
        tmLogSimAsset.Guid = guid;
        tmLogSimAsset.Position = position;
        tmLogSimAsset.Angle = rotation;
        tmLogSimAsset.Size = scale;
        tmLogSimAsset.Enabled = enabled;
    }

    private string GenerateName(string baseName)
    {
        // Tries baseName_0 up to baseName_N for N stored assets; at most N of these N+1 names can
        // be taken, so one is always free. With Crate_0 and Crate_1 stored, the result is Crate_2.
        for(int i = 0; i <= _exerciseTemplate.TrainingManagerExercise.LogSimAssets.Count; i++)
        {
            string str = baseName + "_" + i;
            if(CanUseName(str)) return str;
        }
        return baseName;
    }

    private Boolean CanUseName(string name)
    {
        foreach(TMLogSimAsset tmArchivo in _exerciseTemplate.TrainingManagerExercise.LogSimAssets)
        {
            if(tmArchivo.Name.Equals(name))
            {
                return false;
            }
        }
        return true;
    }

    public int AddOrModify(TMLogSimAsset item)
    {
        SetItem(item);
        return item.Id;
    }

    public TMLogSimAsset GetItem(int id)
    {
        return _exerciseTemplate.TrainingManagerExercise.GetLogSimAsset(id);
    }

    public void DeleteItem(int id)
    {
        _exerciseTemplate.TrainingManagerExercise.RemoveLogSimAsset(id);
    }

    /// <summary>
    /// Scene objects registered for script checks and saving; each needs the controller components
    /// looked up below on itself or a child.
    /// </summary>
    private List<GameObject> objectList = new List<GameObject>();

    /// <summary>
    /// Name checks run first and return 10 for any name found other than exactly once; then 22 if a
    /// registered object's scripts are not OK; otherwise 0.
    /// </summary>
    public int Validate()
    {
        // Los TMAssets pasados por parámetro deben ser únicos o debe de estar vacíos
        foreach(TMLogSimAsset tmlogSimAsset in _exerciseTemplate.TrainingManagerExercise.LogSimAssets)
        {
            if(!Unique(tmlogSimAsset.Name))
            {
                return 10;
            }
        }

        // Los objetos con tipo Structure deben tener script y el script no debe de tener errores de compilación
        if(!IsScriptsCodeOK())
        {
            return 22;
        }

        return 0;
    }

    private bool IsScriptsCodeOK()
    {
        foreach(GameObject item in objectList)
        {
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
            // Reads LogSimAssetController here, while IsScriptsCodeOK and SaveScripts use
            // ItemController on the same objects.
            LogSimAssetController ac = item.GetComponentInChildren<LogSimAssetController>();
            if(!ac.IsScriptsCodeOK())
            {
                return ac.LogSimAsset.Name;
            }
        }
        return string.Empty;
    }

    /// <summary>
    /// Determina si el nombre del asset pasado por parámetro es único en el contexto del ejercicio procesado.
    /// </summary>
    /// <param name="name">Nombre del asset de la lista de assets asociados al ejercicio</param>
    /// <returns>TRUE si el asset es único, en otro caso devuelve FALSE</returns>
    public Boolean Unique(String name)
    {
        int count = 0;
        foreach(TMLogSimAsset tmlogSimAsset in _exerciseTemplate.TrainingManagerExercise.LogSimAssets)
        {
            if(tmlogSimAsset.Name.Equals(name))
            {
                count++;
            }
        }
        // A name with no match gives false as well as a duplicated one.
        if(count != 1)
        {
            return false;
        }

        return true;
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
            go.GetComponentInChildren<ItemController>().SaveScripts();
        }
    }
}
