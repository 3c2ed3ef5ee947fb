using System.Collections.Generic;
using UnityEngine;
using AGXUnity;
using AGXUnity.IO;
using AGXUnity.Collide;

[RequireComponent(typeof(CollisionController))]
public class FindAGXObjects : ScriptComponent
{
    private CollisionController infractionsController;

    /// <summary>
    /// The controller is fetched first because FindAll writes into its dictionary.
    /// </summary>
    protected override bool Initialize()
    {
        infractionsController = GetComponent<CollisionController>();
        FindAll();
        return base.Initialize();
    }

    // Find AGX objects in the scene to get the uuid
    private void FindAll()
    {
        var shape = FindObjectsOfType<Shape>();

        // When no shapes are found, the previous dictionary is kept rather than cleared.
        if (shape.Length != 0)
        {
            var uuidGenerator = new agx.UuidGenerator();
            
            // Cleared first so objectsList[i] is the same shape as shape[i].
            objectsList.Clear();
            infractionsController.uuidTagDictionary.Clear();
            for(int i = 0; i < shape.Length; i++)
            {
                objectsList.Add(shape[i]);
                if (objectsList[i].GetComponent<Uuid>() == null)
                {
                    objectsList[i].gameObject.AddComponent<Uuid>();
                }
                objectsList[i].GetInitialized<Shape>();
                // Every shape gets a fresh uuid, overwriting any earlier one, so the dictionary is
                // rebuilt on each run.
                objectsList[i].gameObject.GetComponent<Uuid>().Native = uuidGenerator.generate();
                
                // Add tags in the dictionary
                if (objectsList[i].GetComponent<MultiTag>())
                {
                    infractionsController.uuidTagDictionary.Add(objectsList[i].gameObject.GetComponent<Uuid>().Native.str(), objectsList[i].GetComponent<MultiTag>().Tags[0].ToString());
                }
                else
                {
                    Debug.LogWarning("El gameobject " + objectsList[i].name + "no tiene el componente Multitag asignado");
                }
            }
        }
    }

    private List<Shape> objectsList = new List<Shape>();

}
