using UnityEngine;

/// <summary>
/// Marks a spawn point of the scenery: the user vehicle is spawned at its position and rotation
/// </summary>
public class SpawnPointDescriptor : MonoBehaviour
{
}
