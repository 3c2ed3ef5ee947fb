/*
 * Acts as a one-shot configurator that adds a NetworkTransform, sets it to sync the full
 * transform, and then deletes itself from the object.
 */
using duCK.Networking;
using UnityEngine;
using UnityEngine.Networking;

public class GameObjectTransformSync : NetAuthorityBehaviour
{
    protected override bool ShouldAddBehaviour()
    {
        return true;
    }

    protected override void AddBehaviourToGameObject()
    {
        gameObject.AddComponent<NetworkTransform>();
    }

    protected override void DefaultConfiguration()
    {
        TransformDefaultConfiguration();
        DestroyImmediate(this, true);
    }

    private void TransformDefaultConfiguration()
    {
        NetworkTransform _networkTransform = GetComponent<NetworkTransform>();
        _networkTransform.transformSyncMode = NetworkTransform.TransformSyncMode.SyncTransform;
        // A 0.03 s interval between sends is about 33 updates per second.
        _networkTransform.sendInterval = 0.03f;
    }
}
