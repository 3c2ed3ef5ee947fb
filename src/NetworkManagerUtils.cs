/*
 * Extension methods that edit a SimNetworkManager's spawn prefab list. They clear it, add one or
 * many prefabs while keeping the player prefab out, remove one, and look one up by name.
 */
using System.Linq;
using TellaDor.Services;
using UnityEngine;

public static class NetworkManagerUtils {
    public static void ClearRegister(this SimNetworkManager networkManager) {
        networkManager.spawnPrefabs.Clear();
    }

    public static void RegisterPrefab(this SimNetworkManager networkManager, GameObject prefab) {
        // Skips duplicates and the player prefab, so registering the same prefab twice leaves a
        // single entry.
        if (!networkManager.spawnPrefabs.Contains(prefab) && !prefab.Equals(networkManager.playerPrefab)) {
            networkManager.spawnPrefabs.Add(prefab);
        }
    }

    public static void RegisterRangePrefabs(this SimNetworkManager networkManager, System.Collections.Generic.IEnumerable<GameObject> prefabs) {
        // Unlike RegisterPrefab, there is no duplicate check here, so prefabs already in the list
        // are added again.
        networkManager.spawnPrefabs.AddRange(prefabs.Where(p => !p.Equals(networkManager.playerPrefab)));
    }

    public static void UnRegisterPrefab(this SimNetworkManager networkManager, GameObject prefab) {
        if (networkManager.spawnPrefabs.Contains(prefab)) {
            networkManager.spawnPrefabs.Remove(prefab);
        }
    }

    public static GameObject GetPrefabByName(this SimNetworkManager networkManager, string prefabName) {
        // Matches names ignoring case with invariant culture and returns the first match in list
        // order, or null when none matches.
        var matchByName = networkManager.spawnPrefabs.FirstOrDefault(go => 
            string.Equals(go.name, prefabName, System.StringComparison.InvariantCultureIgnoreCase));

        return matchByName;
    }

} 
