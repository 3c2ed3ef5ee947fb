/*
 * Adds network sync for a forklift's moving parts on objects that carry a front-fork parts
 * descriptor. At setup it registers seven parts as synchronized net children, and at send time it
 * streams each tracked transform as an index with a pose. The entry at index 0 goes out in world
 * space and every later entry relative to this object's transform, so receivers can rebuild the
 * parts from the root's pose. Each run of per-index commands ends with a finish call that carries
 * the timestamp and the spawn flag.
 */
using UnityEngine;
using UnityEngine.Networking;
using VehicleDynamics.Descriptors.Algoryx;
using VehiclePhysics.Specialized;
using WheelLoader = VehiclePhysics.WheelLoader;

public class AGXForkliftTransformSync : TransformSync
{
    protected override bool ShouldAddBehaviour()
    {
        return ObjectUtil.IsNotNull(GetComponent<AGXFrontForkPartsDescriptor>());
    }

    protected override void AddBehaviourToGameObject()
    {
        // The base setup runs first, then each fork part is fetched from the descriptor and added
        // with synchro true; ShouldAddBehaviour only tested that the descriptor exists.
        base.AddBehaviourToGameObject();
        AGXFrontForkPartsDescriptor forkliftDescriptor = GetComponent<AGXFrontForkPartsDescriptor>();
        NetGameObjectUtils.AddNetChild(gameObject, forkliftDescriptor.Back, synchro:true);
        NetGameObjectUtils.AddNetChild(gameObject, forkliftDescriptor.Chasis, synchro:true);
        NetGameObjectUtils.AddNetChild(gameObject, forkliftDescriptor.ExtColumn, synchro:true);
        NetGameObjectUtils.AddNetChild(gameObject, forkliftDescriptor.IntColumn, synchro:true);
        NetGameObjectUtils.AddNetChild(gameObject, forkliftDescriptor.MidColumn, synchro:true);
        NetGameObjectUtils.AddNetChild(gameObject, forkliftDescriptor.LeftForkNail, synchro:true);
        NetGameObjectUtils.AddNetChild(gameObject, forkliftDescriptor.RightForkNail, synchro:true);
    }

    /// <summary>
    /// For i &gt; 0, InverseTransformPoint gives the position in this object's local space; e.g.
    /// root at (10,0,0) with no rotation and unit scale, part at (10,2,0) gives (0,2,0).
    /// </summary>
    private Vector3 SelectPosition(int i, SyncableTransfrom syncableTransfrom)
    {
        //if it is the parent we send the global position, if not we send the inverse transoform.point
        return (i == 0 ? syncableTransfrom.transform.position : transform.InverseTransformPoint(syncableTransfrom.transform.position));
    }

    private Quaternion SelectRotation(int i, SyncableTransfrom syncableTransfrom)
    {
        //if it is the parent we send the global rotation, if not we send the relative rotation
        return (i == 0 ? syncableTransfrom.transform.rotation : Quaternion.Inverse(transform.rotation)*syncableTransfrom.transform.rotation);
    }

    /// <summary>
    /// A null transform is skipped but i still advances, so the index sent with each later entry
    /// still matches its slot in transformsToSync.
    /// </summary>
    public override void SendTransforms(float timeStamp, bool spawn = false)
    {
        for (int i = 0; i < transformsToSync.Count; i++)
        {
            if (ObjectUtil.IsNull(transformsToSync[i].transform))
                continue;
            CallCmdSendTransform(i, SelectPosition(i, transformsToSync[i]), SelectRotation(i, transformsToSync[i]));
        }
        CallCmdFinishStream(timeStamp, spawn);
    }

    protected override void DefaultConfiguration()
    {
        DestroyImmediate(this, true);
    }
    
    
    private void UNetVersion()
    {
    }

    public override bool OnSerialize(NetworkWriter writer, bool forceAll)
    {
        return base.OnSerialize(writer, forceAll);
    }

    public override void OnDeserialize(NetworkReader reader, bool initialState)
    {
        base.OnDeserialize(reader, initialState);
    }
}
