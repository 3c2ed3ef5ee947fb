using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Synchronizes the transforms of a net object (its root and the children to sync) from the peer with authority
/// to the others, which interpolate them between the received streams. It sends by itself at its send rate until
/// a service sends for it (StopAutomaticSync), as the vehicle service does for the user vehicle.
/// </summary>
public class TransformSync : NetAuthorityBehaviour
{
    [Serializable]
    public class SyncableTransfrom
    {
        public Transform transform;

        public SyncableTransfrom(Transform transform)
        {
            this.transform = transform;
        }
    }

    private struct TransformPackage
    {
        public Vector3 position;
        public Quaternion rotation;
    }

    private class InterpolationPackage
    {
        public float timeStamp;
        public TransformPackage[] transforms;
    }

    /// <summary>
    /// Sender-time gap above which two streams are not interpolated. Stamps 10.0 and 10.8 jump
    /// straight to the 10.8 pose.
    /// </summary>
    private const float MaxDelay = 0.5f;

    private static int kCmdCmdSendTransform;
    private static int kRpcRpcReceiveTransform;
    private static int kCmdCmdFinishStream;
    private static int kRpcRpcFinishStream;

    /// <summary>
    /// Transforms to sync: the first is the root (sent in world space), the others are sent relative to the root.
    /// </summary>
    public List<SyncableTransfrom> transformsToSync = new List<SyncableTransfrom>();

    /// <summary>
    /// Completed streams waiting to be played, oldest first.
    /// </summary>
    private readonly Queue<InterpolationPackage> timeLine = new Queue<InterpolationPackage>();
    /// <summary>
    /// One slot per synced transform, filled by RpcReceiveTransform. A slot not refreshed in a
    /// stream keeps its last value.
    /// </summary>
    private TransformPackage[] tempPackages;
    private InterpolationPackage fromPackage;
    private InterpolationPackage toPackage;
    private bool interpolating;
    private bool automaticSync = true;

    /// <summary>
    /// Clock of the interpolation on the peers without authority, in the time stamps of the sender.
    /// </summary>
    public float SyncTime { get; set; }

    public void StopAutomaticSync()
    {
        // After this call, whoever stopped the sync must call SendTransforms, or the other peers
        // hold the last pose.
        automaticSync = false;
    }

    public void StartAutomaticSync()
    {
        automaticSync = true;
    }

    protected override bool ShouldAddBehaviour()
    {
        return true;
    }

    protected override void AddBehaviourToGameObject()
    {
        transformsToSync.Add(new SyncableTransfrom(transform));
    }

    protected override void DefaultConfiguration()
    {
    }

    protected override void NetStart()
    {
        if (transformsToSync.Count == 0)
        {
            // With nothing configured, only the root is synced.
            transformsToSync.Add(new SyncableTransfrom(transform));
        }
        // Sized once here; indexes beyond this count are dropped on receive, so transforms added
        // later are not applied.
        tempPackages = new TransformPackage[transformsToSync.Count];
    }

    protected override void NetUpdate()
    {
        if (automaticSync)
        {
            SendTransforms(Time.timeSinceLevelLoad);
        }
    }

    /// <summary>
    /// Sends the transforms and closes the stream with its time stamp; a spawn stream is placed without interpolation.
    /// </summary>
    public virtual void SendTransforms(float timeStamp, bool spawn = false)
    {
        for (int i = 0; i < transformsToSync.Count; i++)
        {
            Transform syncTransform = transformsToSync[i].transform;
            if (ObjectUtil.IsNull(syncTransform))
                continue;
            // Index 0 is sent in world space and the others relative to the root. A child at world
            // (5,0,0) under an unrotated, unscaled root at (4,0,0) is sent as (1,0,0).
            Vector3 position = i == 0 ? syncTransform.position : transform.InverseTransformPoint(syncTransform.position);
            Quaternion rotation = i == 0 ? syncTransform.rotation : Quaternion.Inverse(transform.rotation) * syncTransform.rotation;
            CallCmdSendTransform(i, position, rotation);
        }
        // The stream is closed after all its transforms; the receiver snapshots its slots at this
        // call.
        CallCmdFinishStream(timeStamp, spawn);
    }

    [Command(channel = 4)]
    private void CmdSendTransform(int i, Vector3 position, Quaternion rotation)
    {
        CallRpcReceiveTransform(i, position, rotation);
    }

    [ClientRpc(channel = 4)]
    private void RpcReceiveTransform(int i, Vector3 position, Quaternion rotation)
    {
        // The peer with authority ignores the echo of its own stream.
        if (hasAuthority || tempPackages == null || i >= tempPackages.Length)
            return;
        tempPackages[i] = new TransformPackage { position = position, rotation = rotation };
    }

    [Command(channel = 4)]
    private void CmdFinishStream(float timeStamp, bool spawn)
    {
        CallRpcFinishStream(timeStamp, spawn);
    }

    [ClientRpc(channel = 4)]
    private void RpcFinishStream(float timeStamp, bool spawn)
    {
        if (hasAuthority || tempPackages == null)
            return;

        // Cloned so later receives do not overwrite a queued package.
        var package = new InterpolationPackage { timeStamp = timeStamp, transforms = (TransformPackage[])tempPackages.Clone() };
        if (spawn)
        {
            // A spawn drops the pending timeline and places the pose at once. The package then
            // starts the new timeline.
            timeLine.Clear();
            interpolating = false;
            SetTransforms(package, package, 0f);
        }
        timeLine.Enqueue(package);
        StartInterpolation();
    }

    private void FixedUpdate()
    {
        if (hasAuthority || !interpolating)
            return;

        // In FixedUpdate, Time.deltaTime is the fixed step.
        SyncTime += Time.deltaTime;
        ChangePackage();
        SetTransforms(fromPackage, toPackage, GetStep());
    }

    private void StartInterpolation()
    {
        // Interpolation needs two packages, so playback starts one stream late.
        if (interpolating || timeLine.Count < 2)
            return;

        fromPackage = timeLine.Dequeue();
        toPackage = timeLine.Dequeue();
        // The clock restarts at the first stamp, so playback trails the sender by at least one
        // stream interval.
        SyncTime = fromPackage.timeStamp;
        interpolating = true;
    }

    private void ChangePackage()
    {
        // Skips every package the clock has passed. When the queue runs dry, toPackage stays and
        // the step clamps to 1, holding the last pose.
        while (SyncTime > toPackage.timeStamp && timeLine.Count > 0)
        {
            fromPackage = toPackage;
            toPackage = timeLine.Dequeue();
        }

        // Streams too far apart (the sender paused): no interpolation across the gap.
        if (toPackage.timeStamp - fromPackage.timeStamp > MaxDelay)
        {
            fromPackage = toPackage;
            SyncTime = toPackage.timeStamp;
        }
    }

    private float GetStep()
    {
        float deltaTimeStamp = toPackage.timeStamp - fromPackage.timeStamp;
        // Equal or reversed stamps give step 1 instead of dividing by zero or going backwards.
        if (deltaTimeStamp <= 0f)
            return 1f;
        // From 10.0 to 10.1 with SyncTime 10.04 gives step 0.4.
        return Mathf.Clamp01((SyncTime - fromPackage.timeStamp) / deltaTimeStamp);
    }

    private void SetTransforms(InterpolationPackage from, InterpolationPackage to, float step)
    {
        // Uses only the indexes present in the synced list and in both packages.
        int count = Mathf.Min(transformsToSync.Count, Mathf.Min(from.transforms.Length, to.transforms.Length));
        for (int i = 0; i < count; i++)
        {
            Transform syncTransform = transformsToSync[i].transform;
            if (ObjectUtil.IsNull(syncTransform))
                continue;
            Vector3 position = Vector3.Lerp(from.transforms[i].position, to.transforms[i].position, step);
            Quaternion rotation = Quaternion.Slerp(from.transforms[i].rotation, to.transforms[i].rotation, step);
            if (i == 0)
            {
                syncTransform.SetPositionAndRotation(position, rotation);
            }
            else
            {
                // Children are rebuilt from the root's current pose, the inverse of the send.
                syncTransform.SetPositionAndRotation(transform.TransformPoint(position), transform.rotation * rotation);
            }
        }
    }

    #region Powered by UNET weaver

    /// <summary>
    /// Reads the arguments in the order CallCmdSendTransform writes them. Changing either side
    /// needs the other.
    /// </summary>
    protected static void InvokeCmdCmdSendTransform(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("Command CmdSendTransform called on client.");
            return;
        }

        ((TransformSync) obj).CmdSendTransform((int) reader.ReadPackedUInt32(), reader.ReadVector3(), reader.ReadQuaternion());
    }

    public void CallCmdSendTransform(int i, Vector3 position, Quaternion rotation)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("Command function CmdSendTransform called on server.");
            return;
        }

        // On the host the command runs directly without serializing.
        if (isServer)
        {
            CmdSendTransform(i, position, rotation);
            return;
        }

        NetworkWriter writer = new NetworkWriter();
        writer.Write((short) 0);
        writer.Write((short) 5);
        writer.WritePackedUInt32((uint) kCmdCmdSendTransform);
        writer.Write(GetComponent<NetworkIdentity>().netId);
        // The write order here must match the reads in InvokeCmdCmdSendTransform.
        writer.WritePackedUInt32((uint) i);
        writer.Write(position);
        writer.Write(rotation);
        SendCommandInternal(writer, 4, "CmdSendTransform");
    }

    protected static void InvokeRpcRpcReceiveTransform(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("RPC RpcReceiveTransform called on server.");
            return;
        }

        ((TransformSync) obj).RpcReceiveTransform((int) reader.ReadPackedUInt32(), reader.ReadVector3(), reader.ReadQuaternion());
    }

    public void CallRpcReceiveTransform(int i, Vector3 position, Quaternion rotation)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("RPC Function RpcReceiveTransform called on client.");
            return;
        }

        NetworkWriter writer = new NetworkWriter();
        writer.Write((short) 0);
        writer.Write((short) 2);
        writer.WritePackedUInt32((uint) kRpcRpcReceiveTransform);
        writer.Write(GetComponent<NetworkIdentity>().netId);
        writer.WritePackedUInt32((uint) i);
        writer.Write(position);
        writer.Write(rotation);
        SendRPCInternal(writer, 4, "RpcReceiveTransform");
    }

    protected static void InvokeCmdCmdFinishStream(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("Command CmdFinishStream called on client.");
            return;
        }

        ((TransformSync) obj).CmdFinishStream(reader.ReadSingle(), reader.ReadBoolean());
    }

    public void CallCmdFinishStream(float timeStamp, bool spawn)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("Command function CmdFinishStream called on server.");
            return;
        }

        if (isServer)
        {
            CmdFinishStream(timeStamp, spawn);
            return;
        }

        NetworkWriter writer = new NetworkWriter();
        writer.Write((short) 0);
        writer.Write((short) 5);
        writer.WritePackedUInt32((uint) kCmdCmdFinishStream);
        writer.Write(GetComponent<NetworkIdentity>().netId);
        writer.Write(timeStamp);
        writer.Write(spawn);
        SendCommandInternal(writer, 4, "CmdFinishStream");
    }

    protected static void InvokeRpcRpcFinishStream(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("RPC RpcFinishStream called on server.");
            return;
        }

        ((TransformSync) obj).RpcFinishStream(reader.ReadSingle(), reader.ReadBoolean());
    }

    public void CallRpcFinishStream(float timeStamp, bool spawn)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("RPC Function RpcFinishStream called on client.");
            return;
        }

        NetworkWriter writer = new NetworkWriter();
        writer.Write((short) 0);
        writer.Write((short) 2);
        writer.WritePackedUInt32((uint) kRpcRpcFinishStream);
        writer.Write(GetComponent<NetworkIdentity>().netId);
        writer.Write(timeStamp);
        writer.Write(spawn);
        SendRPCInternal(writer, 4, "RpcFinishStream");
    }

    static TransformSync()
    {
        // Each id written by a Call method must match the id its Invoke handler is registered
        // under here.
        kCmdCmdSendTransform = 1446498624;
        RegisterCommandDelegate(typeof(TransformSync), kCmdCmdSendTransform, InvokeCmdCmdSendTransform);
        kRpcRpcReceiveTransform = -1542347342;
        RegisterRpcDelegate(typeof(TransformSync), kRpcRpcReceiveTransform, InvokeRpcRpcReceiveTransform);
        kCmdCmdFinishStream = 1853467226;
        RegisterCommandDelegate(typeof(TransformSync), kCmdCmdFinishStream, InvokeCmdCmdFinishStream);
        kRpcRpcFinishStream = -393640292;
        RegisterRpcDelegate(typeof(TransformSync), kRpcRpcFinishStream, InvokeRpcRpcFinishStream);
        NetworkCRC.RegisterBehaviour("TransformSync", 0);
    }

    #endregion
}
