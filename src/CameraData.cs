/*
 * Serializable pair of a camera index and its field of view.
 */
using System;
using UnityEngine;

[Serializable]
public class CameraData
{
    [SerializeField]
    public int index;

    [SerializeField]
    public float fieldOfView;    
}
