using UnityEngine;
using Zenject;

/// <summary>
/// Asks for the user vehicle to be spawned at a position and rotation.
/// </summary>
public class SpawnRequestedSignalByVectorQuaternion : Signal<SpawnRequestedSignalByVectorQuaternion, Vector3, Quaternion>
{
}
