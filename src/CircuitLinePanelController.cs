using System.Collections.Generic;
using RouteCreator;
using UnityEngine;
using Zenject;

/// <summary>
/// Edit panel of the selected circuit line node, in the canvas that a click on the node opens: it deletes the node
/// or closes. Its dynamic buttons are for the end nodes of the line only.
/// </summary>
public class CircuitLinePanelController : PanelController
{
    public RectTransform verticalLayoutRextTransf;
    public List<GameObject> dynamicButtons = new List<GameObject>();

    [Inject]
    private TrainingManagerEditorCircuitLinesManager _lineManager;

    private void Start()
    {
        TmCircuitLineNode node = _lineManager._selectedNode;
        bool isEndNode = ObjectUtil.IsNotNull(node) && (node.IsTheFirst() || node.IsTheLast());
        dynamicButtons.ForEach(button => button.SetActive(isEndNode));
        SetKeyboardMapEnabled(false);
    }

    public void DeleteNode()
    {
        _lineManager.DeleteSelectedNode();
        Close();
    }

    public void Close()
    {
        _lineManager.ReleaseSelectedNode();
        SetKeyboardMapEnabled(true);
        Destroy(GetComponentInParent<EditCircuitLinesCanvas>().gameObject);
    }
}
