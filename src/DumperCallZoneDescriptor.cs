/*
 * Marks a box trigger as a dumper call zone, with its lane, security trigger and dumper type.
 */
using UnityEngine;

[RequireComponent(typeof(RigidBodyObservable))]
[RequireComponent(typeof(BoxCollider))]
public class DumperCallZoneDescriptor : MonoBehaviour
{
    public int LaneID;
    public RigidBodyObservable securityTrigger;

    public DumperType dumperType;
}
