/*
 * Records world transforms of this object's children for replay. The first frame writes a snapshot
 * with every child parked at unusedAssetsPosition with zero rotation. The next frame is always
 * recorded, and later frames only when some child has moved. Dispose writes one more index,
 * lastIndex plus Rate, with the parked snapshot.
 */
using TellaDor.Configuration;
using TellaDor.Exercise;
using TellaDor.Services.PS.Vehicle;
using TellaDor.Services.Replay;
using TellaDor.Services.Replay.DataTypes;
using System.Collections.Generic;
using UnityEngine;
using Zenject;

public class ReplayTrafficCrashRecorder : ReplayBaseRecorder
{
    private List<Transform> vehicles = new List<Transform>();
    private ReplayMultipleTransformData data;

    private bool secondFrame = false;

    [Inject]
    private IConfiguration _configuration;

    public override RecorderID ID { get { return RecorderID.TRAFFIC_CRASH; } }

    protected override void Init()
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            vehicles.Add(transform.GetChild(i));
        }
        unusedAssetsPosition = _configuration.GetSetting<TellaDor.Services.SceneryService.BasicScenerySetting>().unusedAssetsPosition;
        data = new ReplayMultipleTransformData(unusedAssetsPosition, Vector3.zero, vehicles.Count);
    }

    protected override void WriteDefaultData()
    {
        // Written as short, matching the player's ReadInt16.
        Writer.Write((short)vehicles.Count);
    }

    protected override void DoRecord()
    {
        if(FirstFrame)
        {
            data.Write(Writer);
            // Forces the next frame to be written with the real transforms.
            secondFrame = true; 
            return;
        }
        secondFrame = false;
        data = new ReplayMultipleTransformData(vehicles);
        data.Write(Writer);
    }

    protected override bool HasToRecord()
    {
        if (FirstFrame || secondFrame)
        {
            return true;
        }

        foreach (Transform t in vehicles)
        {
            // Scanning stops at the first child for which ReplayUtils.HasMoved reports true.
            if (ReplayUtils.HasMoved(t))
            {
                return true;
            }
        }
        return false;
    }

    protected override void Dispose()
    {
        Writer.Write(lastIndex + Rate);
        data = new ReplayMultipleTransformData(unusedAssetsPosition, Vector3.zero, vehicles.Count);
        data.Write(Writer);
    }

    public override void DefaultConfiguration()
    {
        base.DefaultConfiguration();
        // Set after the base defaults so this value wins.
        MemoryReservationInKiloBytes = 1500;
    }

    public override bool ShouldAddRecorder()
    {
        // Only objects whose name contains "TrafficCrash" get this recorder.
        return name.Contains("TrafficCrash");
    }
}
