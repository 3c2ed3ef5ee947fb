/*
 * Lists handlebar element transforms; values saved under handlebarLights still load.
 */
using UnityEngine;
using UnityEngine.Serialization;

[DisallowMultipleComponent]
public class HandlebarElementsDescriptor : BaseVehicleDescriptor
{
    [FormerlySerializedAs("handlebarLights")] public Transform[] handlebarElements;
}
