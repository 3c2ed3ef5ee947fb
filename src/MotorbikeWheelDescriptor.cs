/*
 * Wheel descriptor for motorbikes that adds nothing to WheelsDescriptor and allows one instance
 * per GameObject.
 */
using UnityEngine;
[DisallowMultipleComponent]
public class MotorbikeWheelDescriptor : WheelsDescriptor
{
}
