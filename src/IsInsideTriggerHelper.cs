using System.Collections.Generic;
using TellaDor.Services;
using TellaDor.Services.TrainingManager;
using UnityEngine;
using Zenject;

/// <summary>
/// Base of the helpers that tell whether something is inside a trigger of the Training Manager exercise: the
/// planes that bound each trigger of the scene (on its four sides, facing inwards) and the corners tested against them.
/// </summary>
public abstract class IsInsideTriggerHelper
{
    [Inject] protected IOrchestrator orchestrator;
    [Inject] protected VehicleDynamics.IVehicleService vehicleService;
    [Inject] protected TrainingManagerSceneService tmSceneService;

    protected Vector3[] _uvWorldCorners;
    protected Vector3[] _palletWorldCorners;
    protected Dictionary<string, Vector3[]> _palletCorners;
    protected readonly Dictionary<string, Plane[]> _sceneTriggerPlanes = new Dictionary<string, Plane[]>();

    /// <summary>
    /// Bounds each trigger of the running exercise with its side planes.
    /// </summary>
    protected void SetTriggerInitInfo(MojoSharp.Context.Context context)
    {
        _sceneTriggerPlanes.Clear();
        foreach (KeyValuePair<string, global::TrainingManager.TMTrigger> trigger in tmSceneService.SceneTMTriggers)
        {
            _sceneTriggerPlanes[trigger.Key] = TriggerPlanes(trigger.Value);
        }
    }

    private static Plane[] TriggerPlanes(global::TrainingManager.TMTrigger trigger)
    {
        Quaternion rotation = Quaternion.Euler(trigger.Angle);
        Vector3 right = rotation * Vector3.right;
        Vector3 forward = rotation * Vector3.forward;
        Vector3 halfSize = trigger.Size * 0.5f;

        return new Plane[]
        {
            new Plane(-right, trigger.Position + right * halfSize.x),
            new Plane(right, trigger.Position - right * halfSize.x),
            new Plane(-forward, trigger.Position + forward * halfSize.z),
            new Plane(forward, trigger.Position - forward * halfSize.z)
        };
    }
}
