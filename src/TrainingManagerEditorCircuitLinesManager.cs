using System.Collections.Generic;
using System.Linq;
using RouteCreator;
using TellaDor.Services;
using TrainingManager;
using UnityEngine;
using Zenject;

/// <summary>
/// Circuit lines of the exercise in the TM scene editor (the lines a train drives along). A new line gets a node at
/// each click on the ground until a right click closes it (a line needs two nodes); a click on a line inserts a
/// node there; the edit panel of a node deletes it. The floor points sampled under the line keep its nodes on the
/// terrain, and its renderer draws it. The lines of a loaded exercise get their nodes back.
/// </summary>
public class TrainingManagerEditorCircuitLinesManager : MonoBehaviour
{
    private const string LogTag = "TrainingManagerEditorCircuitLinesManager";
    // The renderer's name carries the line id in its 4th '_' field, where CircuitLineRenderer reads it
    private const string RendererName = "Circuit_Line_Renderer_";
    private const float FloorRayHeight = 50f;

    public LayerMask groundLayerMask;

    /// <summary> A line is being created: the clicks on the ground add nodes to it </summary>
    [HideInInspector]
    public bool _underInitCreationLine;

    /// <summary> The node whose edit panel is open </summary>
    [HideInInspector]
    public TmCircuitLineNode _selectedNode;

    /// <summary> The canvas that shows the distance from the last node to the mouse while creating a line </summary>
    [HideInInspector]
    public GameObject _distanceToNextNodeCanvasPrefab;

    [Inject] private ITrainingManagerEditorGlobalService _tmGlobalService;
    [Inject] private TMInputToEntitiesManager _inputToEntities;
    [Inject] private CircuitLinesInstaller.CircuitLineSettings _settings;
    [Inject] private CircuitLineRenderer.CircuitLineRendererFactory _rendererFactory;
    [Inject] private Factory<Vector3, int, int, TmCircuitLineNode> _nodeFactory;

    private readonly Dictionary<int, CircuitLineRenderer> _renderers = new Dictionary<int, CircuitLineRenderer>();
    private CircuitLineController _lineUnderCreation;
    private int _creationStartFrame;

    private List<CircuitLineController> Lines
    {
        get { return _tmGlobalService.Exercise.TrainingManagerExercise.CircuitLines; }
    }

    [Inject]
    private void Inject()
    {
        _tmGlobalService.OnLoadExerciseTemplateSuccess += RestoreLines;
        _tmGlobalService.OnNewExercise += ClearLines;
    }

    private void OnDestroy()
    {
        _tmGlobalService.OnLoadExerciseTemplateSuccess -= RestoreLines;
        _tmGlobalService.OnNewExercise -= ClearLines;
    }

    public CircuitLineController GetLineFromLineId(int lineId)
    {
        return Lines.Find(line => line.lineData.Id == lineId);
    }

    public CircuitLineController getLineFromSelectedNodeTransform()
    {
        return GetLineFromLineId(_selectedNode.BelongingLineId);
    }

    #region Creation

    /// <summary> Starts a new line: the next clicks on the ground give its nodes </summary>
    public void CreateLine()
    {
        if (_underInitCreationLine)
        {
            return;
        }

        int id = Lines.Count == 0 ? 0 : Lines.Max(line => line.lineData.Id) + 1;
        _lineUnderCreation = new CircuitLineController
        {
            lineData = new TmCircuitLine
            {
                Id = id,
                Name = _settings.baseName + id,
                LineColor = _settings.lineColor,
                LineWidth = _settings.lineWidth,
                nodes = new CircuitLineNodeCustomList<TmCircuitLineNode>(),
                floorPoints = new List<Vector3>()
            }
        };
        Lines.Add(_lineUnderCreation);
        CreateRenderer(id);
        _creationStartFrame = Time.frameCount;
        _underInitCreationLine = true;
    }

    private void Update()
    {
        if (!_underInitCreationLine || Time.frameCount == _creationStartFrame)
        {
            return;
        }

        Vector3 point = Vector3.zero;
        if (Input.GetMouseButtonDown(0) && _inputToEntities.RaycastFromMousePosition(ref point, groundLayerMask))
        {
            TmCircuitLineNode node = InsertNode(_lineUnderCreation, _lineUnderCreation.lineData.nodes.Count(), point);
            node.DistancePanelInstantiate();
        }
        else if (Input.GetMouseButtonDown(1))
        {
            CloseLine();
        }
    }

    /// <summary> Ends the creation of the line; a line of less than two nodes is dropped </summary>
    public void CloseLine()
    {
        CircuitLineController line = _lineUnderCreation;
        _underInitCreationLine = false;
        _lineUnderCreation = null;
        DestroyDistanceToNextNodeCanvas();

        if (line.lineData.nodes.Count() < 2)
        {
            DeleteLine(line);
            return;
        }
        line._isClosed = true;
    }

    public void DestroyDistanceToNextNodeCanvas()
    {
        if (ObjectUtil.IsNotNull(_distanceToNextNodeCanvasPrefab))
        {
            Destroy(_distanceToNextNodeCanvasPrefab);
            _distanceToNextNodeCanvasPrefab = null;
        }
    }

    #endregion

    #region Nodes

    /// <summary> Inserts a node at the point, in the segment of the line nearest to it </summary>
    public void InsertNodeInPoint(CircuitLineController line, Vector3 point)
    {
        Transform[] path = line.lineData.controlPath;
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
        InsertNode(line, segment + 1, point);
    }

    private TmCircuitLineNode InsertNode(CircuitLineController line, int index, Vector3 point)
    {
        TmCircuitLineNode node = _nodeFactory.Create(point, index, line.lineData.Id);
        line.lineData.nodes.Insert(index, node);
        RefreshLine(line);
        return node;
    }

    public void DeleteSelectedNode()
    {
        CircuitLineController line = getLineFromSelectedNodeTransform();
        line.lineData.nodes.Remove(_selectedNode);
        _selectedNode.gameObject.SetActive(false);
        Destroy(_selectedNode.gameObject);
        _selectedNode = null;
        line.EditionStatus = false;

        if (line.lineData.nodes.Count() < 2)
        {
            DeleteLine(line);
            return;
        }
        RefreshLine(line);
    }

    /// <summary> The edit panel of the selected node closes </summary>
    public void ReleaseSelectedNode()
    {
        if (ObjectUtil.IsNotNull(_selectedNode))
        {
            getLineFromSelectedNodeTransform().EditionStatus = false;
            _selectedNode = null;
        }
    }

    private static float DistanceToSegment(Vector3 point, Vector3 start, Vector3 end)
    {
        Vector3 segment = end - start;
        float t = segment.sqrMagnitude > 0f ? Mathf.Clamp01(Vector3.Dot(point - start, segment) / segment.sqrMagnitude) : 0f;
        return Vector3.Distance(point, start + segment * t);
    }

    #endregion

    #region Lines

    public void DeleteLine(CircuitLineController line)
    {
        // Deactivated at once: until the end of the frame their Update would look for the removed line
        line.lineData.nodes.ForEach(node =>
        {
            node.gameObject.SetActive(false);
            Destroy(node.gameObject);
        });
        line.lineData.nodes.Clear();
        CircuitLineRenderer lineRenderer;
        if (_renderers.TryGetValue(line.lineData.Id, out lineRenderer))
        {
            Destroy(lineRenderer.gameObject);
            _renderers.Remove(line.lineData.Id);
        }
        Lines.Remove(line);
    }

    /// <summary> Numbers the nodes in order, samples the floor under the line and lays the nodes on it </summary>
    private void RefreshLine(CircuitLineController line)
    {
        CircuitLineNodeCustomList<TmCircuitLineNode> nodes = line.lineData.nodes;
        for (int i = 0; i < nodes.Count(); i++)
        {
            nodes[i].Id = i;
        }
        nodes.SetDirty();

        line.lineData.floorPoints = SampleFloor(line.lineData.controlPath.Select(node => node.position).ToList());
        line._floorPath = line.lineData.floorPoints.ToArray();
        nodes.ForEach(node =>
        {
            node.SetNodeUITransform();
            node.SetNodeSprites();
        });
    }

    private List<Vector3> SampleFloor(List<Vector3> path)
    {
        List<Vector3> floor = new List<Vector3>();
        for (int i = 0; i < path.Count; i++)
        {
            int steps = i == path.Count - 1 ? 0 : Mathf.Max(1, Mathf.CeilToInt(Vector3.Distance(path[i], path[i + 1]) / _settings.floorPointsSeparation));
            for (int step = 0; step <= steps; step++)
            {
                if (step == steps && i < path.Count - 1) break;
                Vector3 point = steps == 0 ? path[i] : Vector3.Lerp(path[i], path[i + 1], step / (float)steps);
                RaycastHit hit;
                floor.Add(Physics.Raycast(point + Vector3.up * FloorRayHeight, Vector3.down, out hit, FloorRayHeight * 2f, groundLayerMask) ? hit.point : point);
            }
        }
        return floor;
    }

    private void CreateRenderer(int lineId)
    {
        CircuitLineRenderer lineRenderer = _rendererFactory.Create();
        lineRenderer.gameObject.name = RendererName + lineId;
        _renderers[lineId] = lineRenderer;
    }

    private void LateUpdate()
    {
        // No exercise is open yet
        if (ObjectUtil.IsNull(_tmGlobalService.Exercise))
        {
            return;
        }

        foreach (CircuitLineController line in Lines)
        {
            CircuitLineRenderer lineRenderer;
            if (line.lineData == null || !_renderers.TryGetValue(line.lineData.Id, out lineRenderer))
            {
                continue;
            }
            Vector3[] positions = line.lineData.lineRendererPath.Select(node => node.position).ToArray();
            lineRenderer._unityEngineLineRender.positionCount = positions.Length;
            lineRenderer._unityEngineLineRender.SetPositions(positions);
        }
    }

    /// <summary> Takes the lines of the previous exercise out of the scene </summary>
    private void ClearLines()
    {
        foreach (TmCircuitLineNode node in FindObjectsOfType<TmCircuitLineNode>())
        {
            node.gameObject.SetActive(false);
            Destroy(node.gameObject);
        }
        foreach (CircuitLineRenderer lineRenderer in _renderers.Values)
        {
            Destroy(lineRenderer.gameObject);
        }
        _renderers.Clear();
        _underInitCreationLine = false;
        _lineUnderCreation = null;
        _selectedNode = null;
        DestroyDistanceToNextNodeCanvas();
    }

    /// <summary> The lines of the loaded exercise get their nodes and renderers from their saved settings </summary>
    private void RestoreLines()
    {
        ClearLines();
        foreach (CircuitLineController line in Lines)
        {
            // The saved settings, read before the line has nodes (its nodes' settings replace them then)
            List<Settings> settings = line.lineData.nodeSettingsSerializable;
            line.lineData.nodes = new CircuitLineNodeCustomList<TmCircuitLineNode>();
            foreach (Settings nodeSettings in settings.OrderBy(s => s.Id))
            {
                TmCircuitLineNode node = _nodeFactory.Create(nodeSettings.Nodepos, nodeSettings.Id, line.lineData.Id);
                node.IsPartOfLineRenderPath = nodeSettings.IsPartOfLineRenderPath;
                line.lineData.nodes.Insert(line.lineData.nodes.Count(), node);
            }
            line._isClosed = true;
            CreateRenderer(line.lineData.Id);
            RefreshLine(line);
        }
        Debug.Log(LogTag + " " + Lines.Count + " circuit lines restored");
    }

    #endregion
}
