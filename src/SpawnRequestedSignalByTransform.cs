using UnityEngine;
using Zenject;

/// <summary>
/// Asks for the user vehicle to be spawned at the position and rotation of a transform (a spawn point).
/// </summary>
public class SpawnRequestedSignalByTransform : Signal<SpawnRequestedSignalByTransform, Transform>
{
}
