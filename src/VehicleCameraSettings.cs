/*
 * Asset holding a list of logic camera settings and a list of camera behaviour data, serialized
 * together.
 */
using System.Collections.Generic;

using TellaDor.Services.AWSCamera;

using UnityEngine;
using System;
using TellaDor.Services;

[Serializable]
public class VehicleCameraSettings : ScriptableObject
{

    [SerializeField]
    public List<LogicCameraSetting> CameraSettings = new List<LogicCameraSetting>();

    [SerializeField]
    public List<AbstractCameraBehaviourData> BehaviourData = new List<AbstractCameraBehaviourData>();
}
