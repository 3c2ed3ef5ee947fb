using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Kinds of traffic lane a user vehicle may drive in (its vehicle database entry names it).
/// </summary>
public class VehicleAllowedLanes : ScriptableObject
{
    public List<TSLaneInfo.VehicleType> allowedLanes;
}
