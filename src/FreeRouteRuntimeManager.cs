using System.Collections.Generic;
using System.Linq;
using RouteCreator;
using TellaDor;
using TellaDor.Services;
using UnityEngine;
using Zenject;

/// <summary>
/// Runs the free routes of a free route exercise in the simulation: the character of each route, loaded by its name
/// from the bundles, starts where the editor placed it and drives through the route's nodes. The settings of a node
/// hold until the next active node (a passive node keeps those of the node before it): a forced speed, or an
/// acceleration up to the maximum speed; backwards drives facing back. A looping route starts again at its first
/// node; the others stop at their last one.
/// </summary>
public class FreeRouteRuntimeManager : MonoBehaviour
{
    private const string LogTag = "FreeRouteRuntimeManager";
    private const float KmhToMs = 1f / 3.6f;

    private class RouteRun
    {
        public TMFreeRouteData Route;
        public List<FreeRouteNode.Settings> Nodes;
        public Transform Character;
        public int NextNode;
        public FreeRouteNode.Settings Drive;
        public float Speed;
    }

    [Inject] private IContextService _context;
    [Inject] private IGameObjectCreationService _gameObjectCreationService;

    private readonly List<RouteRun> _runs = new List<RouteRun>();

    private void Start()
    {
        IExerciseConfiguration exercise = _context.CurrentExerciseConfiguration;
        if (!_context.GetVariableValue<bool>("ExerciseType") || ObjectUtil.IsNull(exercise) || ObjectUtil.IsNull(exercise.TrainingManagerExercise))
        {
            return;
        }

        foreach (FreeRouteController route in exercise.TrainingManagerExercise.FreeRoutes)
        {
            if (ObjectUtil.IsNull(route.routeData))
            {
                continue;
            }
            route.routeData.nodes = new CustomList<FreeRouteNode>();
            List<FreeRouteNode.Settings> nodes = route.routeData.nodeSettingsSerializable.OrderBy(node => node.Id).ToList();
            if (nodes.Count < 2)
            {
                Debug.LogWarning(LogTag + " The free route " + route.routeData.name + " has less than two nodes");
                continue;
            }

            RouteRun run = new RouteRun { Route = route.routeData, Nodes = nodes };
            _gameObjectCreationService.SafeCreate(route.routeData.prefab, character => StartRun(run, character));
        }
    }

    private void StartRun(RouteRun run, GameObject character)
    {
        run.Character = character.transform;
        run.Character.SetPositionAndRotation(run.Route.characterPosition, Quaternion.Euler(run.Route.characterRotation));
        run.Character.localScale = run.Route.characterScale;
        Restart(run);
        _runs.Add(run);
    }

    private void Restart(RouteRun run)
    {
        run.NextNode = 0;
        run.Drive = run.Nodes[0];
        run.Speed = run.Route.initialSpeed * KmhToMs;
    }

    private void Update()
    {
        foreach (RouteRun run in _runs)
        {
            if (run.NextNode < run.Nodes.Count)
            {
                Drive(run, Time.deltaTime);
            }
        }
    }

    private void Drive(RouteRun run, float deltaTime)
    {
        FreeRouteNode.Settings drive = run.Drive;
        run.Speed = drive.ForceVehicleSpeed
            ? drive.ForcedSpeedInKmh * KmhToMs
            : Mathf.Min(run.Speed + drive.AccelerationInms2 * deltaTime, drive.MaxSpeed * KmhToMs);

        Vector3 toNode = run.Nodes[run.NextNode].NodePos - run.Character.position;
        float step = run.Speed * deltaTime;
        if (toNode.magnitude <= step)
        {
            run.Character.position = run.Nodes[run.NextNode].NodePos;
            ReachNode(run);
            return;
        }

        Vector3 direction = toNode.normalized;
        run.Character.position += direction * step;
        run.Character.rotation = Quaternion.LookRotation(drive.Backwards ? -direction : direction);
    }

    private void ReachNode(RouteRun run)
    {
        FreeRouteNode.Settings reached = run.Nodes[run.NextNode];
        if (!reached.IsPasiveNode)
        {
            run.Drive = reached;
        }
        run.NextNode++;

        if (run.NextNode == run.Nodes.Count && run.Route.loop)
        {
            Restart(run);
        }
    }
}
