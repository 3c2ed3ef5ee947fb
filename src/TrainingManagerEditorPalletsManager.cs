/*
 * Editor-side store for the pallets of a Training Manager exercise, addressed by integer id. It
 * also generates names and keeps a list of scene objects whose scripts can be saved. Init must
 * supply the exercise template before the other methods run.
 */
using TellaDor;
using static TellaDor.Exercises;
using System;
using System.Collections.Generic;
using TrainingManager;
using UnityEngine;

public class TrainingManagerEditorPalletsManager : ITrainingManagerEditorItemsManager<TMPallet, int>
{
    private ExerciseTemplate _exerciseTemplate;

    public void Init(ExerciseTemplate et)
    {
        _exerciseTemplate = et;
    }

    public void SetItem(TMPallet item)
    {
        // Replaces the pallet with the same id when found; otherwise adds it as new.
        TMPallet oldItem = _exerciseTemplate.TrainingManagerExercise.GetPallet(item.Id);
        if(ObjectUtil.IsNotNull(oldItem))
        {
            _exerciseTemplate.TrainingManagerExercise.ModifyPallet(item, oldItem);
        }
        else
        {
            _exerciseTemplate.TrainingManagerExercise.AddPallet(item);
        }
    }

    public int AddOrModify(TMPallet item)
    {
        SetItem(item);
        return item.Id;
    }

    /// <summary>
    /// Creates a new pallet with a Guid-hash id and a generated unique name, then returns the id
    /// for later GetItem or DeleteItem. With only the required arguments, the pallet is enabled,
    /// type 0, weight 0, shader 0 and has physics on.
    /// </summary>
    public int AddOrModify(string name, Vector3 position, Vector3 rotation, bool enabled = true, int type = 0, float weight = 0, int shaderType = 0, bool physics = true)
    {
        TMPallet tmPallet = new TMPallet();
        tmPallet.Id = Guid.NewGuid().GetHashCode();
        tmPallet.Name = GenerateName(name);
        tmPallet.Position = position;
        tmPallet.Angle = rotation;
        tmPallet.Enabled = enabled;
        tmPallet.Type = type;
        tmPallet.Weight = weight;
        tmPallet.ShaderType = shaderType;
        tmPallet.Physics = physics;
        SetItem(tmPallet);
        return tmPallet.Id;
    }

    public void DeleteItem(int id)
    {
        _exerciseTemplate.TrainingManagerExercise.RemovePallet(id);
    }

    public TMPallet GetItem(int id)
    {
        return _exerciseTemplate.TrainingManagerExercise.GetPallet(id);
    }

    /// <summary>
    /// Determina si el nombre del pallet pasado por parámetro es único en el contexto del ejercicio procesado.
    /// </summary>
    /// <param name="name">Nombre del pallet de la lista de pallets asociados al ejercicio</param>
    /// <returns>TRUE si el pallet es único, en otro caso devuelve FALSE</returns>
    public Boolean Unique(String name)
    {
        // Counts exact name matches; true only for exactly one, so a missing name also gives
        // false.
        int count = 0;
        foreach(TMPallet tmPallet in _exerciseTemplate.TrainingManagerExercise.Pallets)
        {
            if(tmPallet.Name.Equals(name))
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

    private string GenerateName(string baseName)
    {
        // With N pallets the candidates run from name_0 to name_N, so one is always unused. For
        // example, Pallet_0 and Pallet_2 stored gives Pallet_1.
        for(int i = 0; i <= _exerciseTemplate.TrainingManagerExercise.Pallets.Count; i++)
        {
            string str = baseName + "_" + i;
            if(CanUseName(str)) return str;
        }
        return baseName;
    }

    private Boolean CanUseName(string name)
    {
        foreach(TMPallet tmPallet in _exerciseTemplate.TrainingManagerExercise.Pallets)
        {
            if(tmPallet.Name.Equals(name))
            {
                return false;
            }
        }
        return true;
    }
    private List<GameObject> objectList = new List<GameObject>();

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
            // Uses GetComponent, so the ItemController must sit on the registered object itself,
            // not on a child.
            go.GetComponent<ItemController>().SaveScripts();
        }
    }
}
