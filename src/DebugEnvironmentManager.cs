/*
 * Stands in for an environment manager that has no weather content. It owns one empty GameObject
 * for its transform, exposes preset lists only as properties, and answers rain queries with null
 * or empty results.
 */
using System.Collections.Generic;
using UnityEngine;

public class DebugEnvironmentManager
{
    private Transform dummyTransform;

    public DebugEnvironmentManager()
    {
        // Each instance creates its own scene object and passes it, with the name "Environment",
        // to TransformUtils.AddTransformTo.
        dummyTransform = new GameObject("DebugEnvironmentManager").transform;
        TransformUtils.AddTransformTo(dummyTransform, "Environment");
    }

    public Transform Transform
    {
        get
        {
            return dummyTransform;
        }
    }

    /// <summary>
    /// Nothing here assigns this list and its setter is private, so it stays null.
    /// </summary>
    public List<string> FogPresets { get; private set; }
 
    public GameObject RainOut
    {
        get
        {
            return null;
        }
    }

    public List<string> WindPresets { get; set; }

    public List<string> AquaplaningPresets { get; set; }

    public List<string> OilPresets { get; set; }
    
    public List<string> IcyPresets { get; set; }

    public List<string> RainyPresets { get; set; }

    public List<string> HailPresets { get; set; }

    public List<string> DegradedAsphaltPresets { get; set; }

    public void AddToRainOut(Transform t)
    {

    }

    public List<GameObject> GetRainObjects()
    {
        // Returns a new empty list on every call, so adding to it changes nothing here.
        return new List<GameObject>();
    }
}
