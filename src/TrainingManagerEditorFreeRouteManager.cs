using System.Collections.Generic;
using System.Linq;
using RouteCreator;
using TellaDor.Services;
using TrainingManager;
using UnityEngine;
using Zenject;

/// <summary>
/// Free routes of the exercise in the TM scene editor (the scripted paths of an entity). A new route starts at the
/// point of the add-item panel with the route default settings and the chosen character, and gets a node at each
/// click on the ground until a right click closes it (a route needs two nodes); a click on a route inserts a node
/// there. The floor points sampled under the route are kept with it, and its renderer draws it. The routes of a
/// loaded exercise get their nodes back.
/// </summary>
public class TrainingManagerEditorFreeRouteManager : MonoBehaviour
{
    private const string LogTag = "TrainingManagerEditorFreeRouteManager";
    // The renderer's name carries the route id in its 4th '_' field, where FreeRouteLineRenderer reads it
    private const string RendererName = "Free_Route_Renderer_";
    private const float FloorRayHeight = 50f;
    private const float FloorPointsSeparation = 1f;

    public LayerMask groundLayerMask;

    [Inject] private ITrainingManagerEditorGlobalService _tmGlobalService;
    [Inject] private TMInputToEntitiesManager _inputToEntities;
    [Inject] private AddItemController _addItemController;
    [Inject] private FreeRoutesInstaller.FreeRouteSettings _settings;
    [Inject] private RouteDefaultSettings _routeDefaultSettings;
    [Inject] private FreeRouteController.FreeRouteFactory _routeFactory;
    [Inject] private FreeRouteNode.NodeFactory _nodeFactory;
    [Inject] private FreeRouteLineRenderer.FreeRouteLineRendererFactory _rendererFactory;

    private readonly Dictionary<int, FreeRouteLineRenderer> _renderers = new Dictionary<int, FreeRouteLineRenderer>();
    private FreeRouteController _routeUnderCreation;
    private int _creationStartFrame;

    /// <summary> A route is being created: the clicks on the ground add nodes to it </summary>
    public bool UnderRouteCreation { get; private set; }

    private List<FreeRouteController> Routes
    {
        get { return _tmGlobalService.Exercise.TrainingManagerExercise.FreeRoutes; }
    }

    [Inject]
    private void Inject()
    {
        _tmGlobalService.OnLoadExerciseTemplateSuccess += RestoreRoutes;
        _tmGlobalService.OnNewExercise += ClearRoutes;
    }

    private void OnDestroy()
    {
        _tmGlobalService.OnLoadExerciseTemplateSuccess -= RestoreRoutes;
        _tmGlobalService.OnNewExercise -= ClearRoutes;
    }

    public FreeRouteController GetRouteFromRouteId(int routeId)
    {
        return Routes.Find(route => route.routeData.id == routeId);
    }

    #region Creation

    /// <summary> Starts a new route of that character (a key of the character options) at the add-item panel </summary>
    public void CreateRoute(string character)
    {
        if (UnderRouteCreation)
        {
            return;
        }

        Vector3 position = _addItemController.transform.position;
        int id = Routes.Count == 0 ? 0 : Routes.Max(route => route.routeData.id) + 1;
        FreeRouteController newRoute = _routeFactory.Create(position);
        newRoute.routeData = new TMFreeRouteData
        {
            id = id,
            name = _routeDefaultSettings.baseName + id,
            prefab = _settings.characterOptions[character].Item1,
            characterPosition = position,
            characterRotation = Vector3.zero,
            characterScale = Vector3.one,
            initialSpeed = _routeDefaultSettings.initialSpeedInKmh,
            loop = _routeDefaultSettings.loop,
            Scripts = new List<TMScript>(),
            nodes = new CustomList<FreeRouteNode>(),
            floorPoints = new List<Vector3>()
        };
        Routes.Add(newRoute);
        CreateRenderer(id);
        InsertNode(newRoute, 0, position);

        _routeUnderCreation = newRoute;
        _creationStartFrame = Time.frameCount;
        UnderRouteCreation = true;
    }

    private void Update()
    {
        if (!UnderRouteCreation || Time.frameCount == _creationStartFrame)
        {
            return;
        }

        Vector3 point = Vector3.zero;
        if (Input.GetMouseButtonDown(0) && _inputToEntities.RaycastFromMousePosition(ref point, groundLayerMask))
        {
            InsertNode(_routeUnderCreation, _routeUnderCreation.routeData.nodes.Count(), point);
        }
        else if (Input.GetMouseButtonDown(1))
        {
            CloseRoute();
        }
    }

    /// <summary> Ends the creation of the route; a route of less than two nodes is dropped </summary>
    public void CloseRoute()
    {
        FreeRouteController route = _routeUnderCreation;
        UnderRouteCreation = false;
        _routeUnderCreation = null;

        if (route.routeData.nodes.Count() < 2)
        {
            DeleteRoute(route);
        }
    }

    #endregion

    #region Nodes

    /// <summary> Inserts a node at the point, in the segment of the route nearest to it </summary>
    public void InsertNodeInPoint(FreeRouteController route, Vector3 point)
    {
        Transform[] path = route.routeData.ControlPath;
        int segment = 0;
        float nearest = float.MaxValue;
        for (int i = 0; i < path.Length - 1; i++)
        {
            float distance = DistanceToSegment(point, path[i].position, path[i + 1].position);
            if (distance < nearest)
            {
                nearest = distance;
                segment = i;
            }
        }
        InsertNode(route, segment + 1, point);
    }

    private void InsertNode(FreeRouteController route, int index, Vector3 point)
    {
        FreeRouteNode node = _nodeFactory.Create(point, index, route.routeData.id);
        route.routeData.nodes.Insert(index, node);
        RefreshRoute(route);
    }

    private static float DistanceToSegment(Vector3 point, Vector3 start, Vector3 end)
    {
        Vector3 segment = end - start;
        float t = segment.sqrMagnitude > 0f ? Mathf.Clamp01(Vector3.Dot(point - start, segment) / segment.sqrMagnitude) : 0f;
        return Vector3.Distance(point, start + segment * t);
    }

    #endregion

    #region Routes

    public void DeleteRoute(FreeRouteController route)
    {
        route.routeData.nodes.ForEach(node => Destroy(node.gameObject));
        route.routeData.nodes.Clear();
        FreeRouteLineRenderer routeRenderer;
        if (_renderers.TryGetValue(route.routeData.id, out routeRenderer))
        {
            Destroy(routeRenderer.gameObject);
            _renderers.Remove(route.routeData.id);
        }
        Routes.Remove(route);
    }

    /// <summary> Numbers the nodes in order and samples the floor under the route </summary>
    private void RefreshRoute(FreeRouteController route)
    {
        CustomList<FreeRouteNode> nodes = route.routeData.nodes;
        for (int i = 0; i < nodes.Count(); i++)
        {
            nodes[i].Id = i;
        }
        nodes.SetDirty();

        List<Vector3> path = route.routeData.ControlPath.Select(node => node.position).ToList();
        List<Vector3> floor = new List<Vector3>();
        for (int i = 0; i < path.Count; i++)
        {
            int steps = i == path.Count - 1 ? 1 : Mathf.Max(1, Mathf.CeilToInt(Vector3.Distance(path[i], path[i + 1]) / FloorPointsSeparation));
            for (int step = 0; step < steps; step++)
            {
                Vector3 point = i == path.Count - 1 ? path[i] : Vector3.Lerp(path[i], path[i + 1], step / (float)steps);
                RaycastHit hit;
                floor.Add(Physics.Raycast(point + Vector3.up * FloorRayHeight, Vector3.down, out hit, FloorRayHeight * 2f, groundLayerMask) ? hit.point : point);
            }
        }
        route.routeData.floorPoints = floor;
        nodes.ForEach(node => node.SetNodeUITransform());
    }

    private void CreateRenderer(int routeId)
    {
        FreeRouteLineRenderer routeRenderer = _rendererFactory.Create();
        routeRenderer.gameObject.name = RendererName + routeId;
        _renderers[routeId] = routeRenderer;
    }

    private void LateUpdate()
    {
        // No exercise is open yet
        if (ObjectUtil.IsNull(_tmGlobalService.Exercise))
        {
            return;
        }

        foreach (FreeRouteController route in Routes)
        {
            FreeRouteLineRenderer routeRenderer;
            if (route.routeData == null || !_renderers.TryGetValue(route.routeData.id, out routeRenderer))
            {
                continue;
            }
            Vector3[] positions = route.routeData.LineRendererPath.Select(node => node.position).ToArray();
            routeRenderer._unityEngineLineRender.positionCount = positions.Length;
            routeRenderer._unityEngineLineRender.SetPositions(positions);
        }
    }

    /// <summary> Takes the routes of the previous exercise out of the scene </summary>
    private void ClearRoutes()
    {
        foreach (FreeRouteNode node in FindObjectsOfType<FreeRouteNode>())
        {
            Destroy(node.gameObject);
        }
        foreach (FreeRouteLineRenderer routeRenderer in _renderers.Values)
        {
            Destroy(routeRenderer.gameObject);
        }
        _renderers.Clear();
        UnderRouteCreation = false;
        _routeUnderCreation = null;
    }

    /// <summary> The routes of the loaded exercise get their nodes and renderers from their saved settings </summary>
    private void RestoreRoutes()
    {
        ClearRoutes();
        foreach (FreeRouteController route in Routes)
        {
            route.routeData.nodes = new CustomList<FreeRouteNode>();
            List<FreeRouteNode.Settings> settings = route.routeData.nodeSettingsSerializable;
            foreach (FreeRouteNode.Settings nodeSettings in settings.OrderBy(s => s.Id))
            {
                FreeRouteNode node = _nodeFactory.Create(nodeSettings.NodePos, nodeSettings.Id, route.routeData.id);
                node.GetSettings = nodeSettings;
                route.routeData.nodes.Insert(route.routeData.nodes.Count(), node);
            }
            CreateRenderer(route.routeData.id);
            RefreshRoute(route);
        }
        Debug.Log(LogTag + " " + Routes.Count + " free routes restored");
    }

    #endregion
}
