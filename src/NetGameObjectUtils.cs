using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Helpers for the net objects (GameObjects with a NetworkIdentity) and the children that travel with them.
/// </summary>
public static class NetGameObjectUtils
{
    /// <summary>
    /// Makes child a net child of the net object parent: with synchro its transform is synchronized by the parent's
    /// TransformSync (added to the parent if it has none), relative to the parent; without it the child is left
    /// out of the parent's TransformSync (another sync, as the wheel syncs, moves it).
    /// </summary>
    public static void AddNetChild(GameObject parent, GameObject child, bool synchro)
    {
        TransformSync transformSync = parent.GetComponent<TransformSync>();
        if (synchro)
        {
            if (ObjectUtil.IsNull(transformSync))
            {
                transformSync = NetAuthorityBehaviour.AddBehaviour<TransformSync>(parent);
            }
            // The first transform to sync is the root (sent in world space); the children follow it.
            if (transformSync.transformsToSync.Count == 0)
            {
                transformSync.transformsToSync.Add(new TransformSync.SyncableTransfrom(parent.transform));
            }
            if (!transformSync.transformsToSync.Exists(syncable => syncable.transform == child.transform))
            {
                transformSync.transformsToSync.Add(new TransformSync.SyncableTransfrom(child.transform));
            }
        }
        else if (ObjectUtil.IsNotNull(transformSync))
        {
            transformSync.transformsToSync.RemoveAll(syncable => syncable.transform == child.transform);
        }
    }

    /// <summary>
    /// Tells whether the GameObject is a net object spawned at run time: it has a NetworkIdentity with a net id.
    /// </summary>
    public static bool IsRuntimeNetObject(GameObject go)
    {
        NetworkIdentity identity = go.GetComponent<NetworkIdentity>();
        return ObjectUtil.IsNotNull(identity) && !identity.netId.IsEmpty() && identity.netId != NetworkInstanceId.Invalid;
    }
}
