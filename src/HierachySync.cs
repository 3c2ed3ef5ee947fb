/*
 * Keeps a networked object's parent in step across clients. The owner tracks its transform parent
 * and turns it into the parent's net id, or Invalid when there is no parent or the parent is not a
 * runtime net object. It sends that id through the server to the other clients. Receivers reparent
 * under the matching local object and switch off the NetworkTransform while parented, since
 * position then follows the parent. lastId holds the detected id on the owner and the last applied
 * id elsewhere.
 */
using UnityEngine.Networking;
using UnityEngine;
using duCK.Networking;

public class HierachySync : NetAuthorityBehaviour
{
    #region Serialized variables

    [SerializeField]
    private NetworkTransform netTransform;

    #endregion

    #region Private variables
    private Transform prevParent;
    private NetworkInstanceId lastId = NetworkInstanceId.Invalid;
    #endregion

    #region NetAuthorityBehaviour

    protected override void NetStart()
    {
        prevParent = null;
    }

    protected override void NetUpdate()
    {
        // The id is sent before the parent check, so a change detected in this call goes out on
        // the next one.
        SendLastId();
        Transform _parent = transform.parent;
        if (_parent == prevParent)
        {
            return;
        }
        prevParent = _parent;
        if (ObjectUtil.IsNull(prevParent))
        {
            lastId = NetworkInstanceId.Invalid;
            return;
        }

        lastId = NetworkInstanceId.Invalid;
        if (NetGameObjectUtils.IsRuntimeNetObject(prevParent.gameObject))
        {
            lastId = prevParent.GetComponent<NetworkIdentity>().netId;
        }
    }

    private void SendLastId()
    {
        CmdSendParent(lastId);
        // Transform sync stays on while there is no net parent, and always when keepOn is true.
        netTransform.enabled = (lastId == NetworkInstanceId.Invalid) || keepOn;
    }

    [Command(channel = 5)]
    private void CmdSendParent(NetworkInstanceId id)
    {
        RpcReceiveParent(id);
    }

    [ClientRpc(channel = 5)]
    private void RpcReceiveParent(NetworkInstanceId id)
    {
        if (hasAuthority)
        {
            return;
        }
        SetParentship(id);
    }

    private void SetParentship(NetworkInstanceId id)
    {
        if (id == lastId)
        {
            return;
        }

        if (id == NetworkInstanceId.Invalid)
        {
            lastId = id;
            transform.parent = null;
            netTransform.enabled = true;
            return;
        }

        GameObject _parent = ClientScene.FindLocalObject(id);
        // lastId is left unchanged here, so a later repeat of the same id retries once the parent
        // exists locally.
        if (ObjectUtil.IsNull(_parent))
            return;
        lastId = id;
        transform.parent = _parent.transform;
        netTransform.enabled = false;
        // Resets local rotation so the child lines up with its new parent.
        transform.localRotation = Quaternion.identity;
    }

    protected override bool ShouldAddBehaviour()
    {
        NetworkTransform _networkTransform = GetComponent<NetworkTransform>();
        // This needs a NetworkTransform in SyncTransform mode, as GameObjectTransformSync sets up.
        return ObjectUtil.IsNotNull(_networkTransform) && (_networkTransform.transformSyncMode == NetworkTransform.TransformSyncMode.SyncTransform);
    }

    protected override void AddBehaviourToGameObject()
    {
        netTransform = GetComponent<NetworkTransform>();
    }

    protected override void DefaultConfiguration()
    {
        sendRate = 1;
    }
    #endregion
    public bool keepOn = true;
}
