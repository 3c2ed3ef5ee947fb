/*
 * Replays recorded world positions and Euler angles onto this object's children. The children must
 * be in the same order as when recorded, and at least as many.
 */
using TellaDor.Services.Replay;
using TellaDor.Services.Replay.DataTypes;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class ReplayTrafficCrashPlayer : ReplayBasePlayer<ReplayMultipleTransformData>
{
    private List<Transform> vehicles = new List<Transform>();
    private int length;

    public override void InitPlayer()
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            vehicles.Add(transform.GetChild(i));
        }
    }

    public override void LoadDefaultData(BinaryReader reader)
    {
        // Vehicle count, read as Int16 to match the recorder's short.
        length = reader.ReadInt16();
    }

    public override void LoadData(BinaryReader reader, int lastIndex)
    {
        LoadDefaultData(reader);
        // Frames arrive as an Int32 index followed by transform data, until an index of -1.
        for (int i = reader.ReadInt32(); i != -1; i = reader.ReadInt32())
        {
            ReplayMultipleTransformData _data = new ReplayMultipleTransformData(length);
            _data.Read(reader);
            RecordData.Add(i, _data);
        }
        RecordData.FinishTimeline(lastIndex);
    }

    protected override void DoDestroy()
    {
        vehicles.Clear();
        vehicles = null;
    }

    public override void Play(int index)
    {
        ReplayMultipleTransformData data = RecordData.Get(index);
        // Only the first length children are moved.
        for (int i = 0; i < length; i++)
        {
            vehicles[i].position = data.Transforms[i].Position;
            vehicles[i].eulerAngles = data.Transforms[i].Rotation;
        }
    }
}
