/*
 * Serializable holders of a float array of cull distances: a plain class and a ScriptableObject.
 */
using System;
using UnityEngine;

[Serializable]
public class LogicCameraLayerCullDistances
{
    public float[] cullDistances;
}

[Serializable]
public class LogicCameraLayerCullDistanceScriptable : ScriptableObject
{
    [SerializeField]
    public float[] cullDistances;
}
