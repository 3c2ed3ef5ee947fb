using UnityEngine;

/// <summary>
/// Marks a spawn zone of the scenery, that groups the spawn points under it and is registered in the spawn point service
/// </summary>
public class SpawnZoneDescriptor : MonoBehaviour
{
}
