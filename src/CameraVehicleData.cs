/*
 * Asset holding camera data entries, each looked up by its own index field.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

[Serializable]
public class CameraVehicleData : ScriptableObject
{
    [SerializeField]
    public List<CameraData> vehicleCameraDatas = new List<CameraData>();
    
    public CameraData GetData(int index)
    {
        // Throws when nothing matches; duplicate indexes return the first entry.
        return vehicleCameraDatas.First(data => data.index == index);
    }
}
