/*
 * Runs one circuit line node in the Training Manager editor. Its data lives in a single Settings
 * object that the Id, Nodepos, BelongingLineId and IsPartOfLineRenderPath properties read and
 * write. The node finds its line through the lines manager by BelongingLineId, and uses its Id as
 * its index there to decide whether it is first, inner or last. That position choice drives its
 * sprites, panel placement and per-frame distance readout.
 */
using UnityEngine;
using System.Linq;
using UnityEngine.UI;
using Zenject;
using TellaDor.Services;
using TellaDor.Services.TrainingManager;
using TellaDor.SimulatorModes;
using System;

namespace RouteCreator
{
    /// <summary>
    /// Circuit line node component
    /// </summary>
    [Serializable]
    public partial class TmCircuitLineNode : MonoBehaviour, INodeType
    {

        /// <summary>
        /// Used for line lookups by BelongingLineId, the line-creation flag, the selected node and
        /// the shared distance canvas.
        /// </summary>
        [InjectOptional]
        private TrainingManagerEditorCircuitLinesManager _lineManager;

        [InjectOptional]
        private ITrainingManagerEditorSceneService _tmEditorSceneService;

        [InjectOptional]
        private AddItemController _addItemController;

        [InjectOptional]
        private EditCircuitLinesCanvas.EditCircuitLinesCanvasFactory _circuitLineCanvasFactory;

        [InjectOptional]
        private ISimulatorModes simMode;
        ///
        /// UI stuff
        /// 
        #region UI

        [Header("Node UI settings")]
        [SerializeField]
        private GameObject _nodeButtonGO;

        [SerializeField]
        private Button _button;

        [SerializeField]
        private Image _targetImage;

        [SerializeField]
        private BoxCollider _nodeButtonCollider;



        [InjectOptional]
        private NodeUISettings _injectedUISettings;
        #endregion
        /// <summary>
        /// Backing store for every data property below; Constructor replaces it, and the Settings
        /// setter can swap in another instance.
        /// </summary>
        public Settings _settings;


        public event OnNodeToRenderPathEvent OnNodeToRendererPathEvent;
        /// <summary>
        /// _distance and _nearestPoint hold the result of NodeHeightCorrect's fallback search, and
        /// OnDrawGizmos draws a red sphere at _nearestPoint.
        /// </summary>
        private float _distance;
        private Vector3 _nearestPoint;
        private Vector3 mouseWorldPos;
        private Vector3 pixelCoorsMousePosOnClick;

        [InjectOptional]
        private DistanceToNextNodeCanvas.DistanceToNextNodeCanvasFactory _distanceToNextNodeCanvasFactory;

        private string _distanceDisplayText;

        private float _distanceToNextNode;
        [InjectOptional]
        private TrainingManager.TMInputToEntitiesManager _tmInputToEntitiesManager;

        [InjectOptional]
        private CircuitLinesInstaller.CircuitLineSettings _circuitLineSettings;

        /// <summary>
        /// The node itself has been spawned from scene editor
        /// </summary>
        /// <param name="nodeId">Each next node increases id by one</param>
        /// <param name="belongingLine">The line controller to which this node is linked to</param>
        [Inject]
        public void Constructor(Vector3 nodePosArg, int nodeId, int belongingLineIdArg)
        {
            // A fresh Settings must exist before the property setters below run, because each of
            // them writes into _settings.
            _settings = new Settings();
            Nodepos = nodePosArg;
            transform.position = nodePosArg;
            Id = nodeId;
            BelongingLineId = belongingLineIdArg;
            // New nodes start on the line render path, so they appear in LineRendererPath until
            // the flag is cleared.
            IsPartOfLineRenderPath = true;
        }

        public int Id
        {
            get
            {
                return _settings.Id;
            }

            set
            {
                _settings.Id = value;
            }
        }

        public Vector3 Nodepos
        {
            get
            {
                return _settings.Nodepos;
            }

            set
            {
                _settings.Nodepos = value;
            }
        }

        public int BelongingLineId
        {
            get
            {
                return _settings.BelongingLineId;
            }

            set
            {
                _settings.BelongingLineId = value;
            }
        }

        public Transform Transform { get { return this.transform; } }

        public bool IsPartOfLineRenderPath
        {
            get
            {
                return _settings.IsPartOfLineRenderPath;
            }

            set
            {
                _settings.IsPartOfLineRenderPath = value;
            }
        }

        public Settings Settings
        {
            get
            {
                return _settings;
            }

            set
            {
                _settings = value;
            }
        }

        /// <summary>
        /// Button event to call after clicking a node.
        /// </summary>
        public void OnButtonClick()
        {
            var selectedItem = _tmEditorSceneService.IsItemSelected();
            var itemOptions = _tmEditorSceneService.ItemOptionsPanel;
            var underInitCreationLine = _lineManager._underInitCreationLine;
            // The edit panel opens when no scene item is selected, the manager is not partway
            // through creating a line, and this node's line is closed.
            if (!selectedItem && !underInitCreationLine && BelongingLine()._isClosed)
             {
                if (ObjectUtil.IsNotNull(itemOptions))
                {
                    _tmEditorSceneService.HideItemOptionsPanel();
                }

                // Hides the add-item panel and marks this node and its line as being edited before
                // the edit canvas is spawned.
                _addItemController.EnablePanelRecursively(false);
                _lineManager._selectedNode = this;
                _lineManager.getLineFromSelectedNodeTransform().EditionStatus = true;
                var editCircuitLines = _circuitLineCanvasFactory.Create();
                var editCircuitLinePanel = editCircuitLines.gameObject.transform.GetComponentInChildren<PanelController>();
                var editCircuitLinePanelTransform = editCircuitLinePanel.GetPanelTransform();
                var panelRect = (editCircuitLinePanelTransform as RectTransform).rect;
                var verticalLayoutReferenceComponent = editCircuitLines.gameObject.transform.GetComponentInChildren<CircuitLinePanelController>();
                var verticalLayoutRect = verticalLayoutReferenceComponent.verticalLayoutRextTransf.rect;
                var panelWidth = panelRect.width;
                // First and last nodes skip the dynamic-button sum below, so their panel height
                // keeps the full layout height.
                var isFirstOrLast = IsTheFirst() || IsTheLast();
                /// Dynamic buttons height is a array that changes according to the unnamed labels existing for each controller
                /// We have to add each one of those in order to add space to the panel above so the mouse does not affect the imaginary rectangle
                float dynamicButtonsHeight = 0;
                if (isFirstOrLast == false)
                {
                    verticalLayoutReferenceComponent.dynamicButtons.ForEach(button =>
                    {
                        var height = button.GetComponent<RectTransform>().rect.height;
                        dynamicButtonsHeight += height;
                    });
                }
                var panelHeight = panelRect.height;
                /// Apply the panel height + the vertical layout height
                var totalPanelHeight = panelHeight + verticalLayoutRect.height - dynamicButtonsHeight;

                // The height passed here is panel plus layout minus dynamic buttons: panel 200,
                // layout 150 and two 30-high buttons give 290 for an inner node, and 350 for a
                // first or last one.
                Vector3 panelPos = CalculatePanelPosition(editCircuitLinePanelTransform, panelWidth, totalPanelHeight);
                /// Position the panel
                editCircuitLinePanelTransform.position = panelPos;
                pixelCoorsMousePosOnClick = Input.mousePosition;
            }
        }
        /// <summary>
        /// Places a panel at the mouse position, keeping it inside the screen
        /// </summary>
        /// <param name="panelTransform">Transform of the panel to place</param>
        /// <param name="panelWidth">Width of the panel</param>
        /// <param name="panelHeight">Height of the panel</param>
        /// <param name="upCorrect">Vertical offset applied on the first node</param>
        /// <param name="leftCorrect">Horizontal offset applied on the first node</param>
        /// <returns>Screen position of the panel</returns>
        private Vector3 CalculatePanelPosition(Transform panelTransform, float panelWidth, float panelHeight, float upCorrect = 0f, float leftCorrect = 0f)
        {
            // The offsets are added for the first node; for any other node the panel starts
            // exactly at the mouse.
            Vector3 correction = new Vector3(leftCorrect, upCorrect, 0f);
            Vector3 panelPos = IsTheFirst() ? Input.mousePosition + correction : Input.mousePosition;
            // Flips the panel to the left of the mouse when its right edge would pass the screen:
            // with screen width 1920, mouse x 1800 and panel width 300, x becomes 1500.
            if (panelPos.x + panelWidth > Screen.width)
            {
                panelPos.x -= panelWidth;
            }
            // Likewise flips it upward when its bottom would fall below zero: y 100 with height
            // 290 becomes 390.
            if (panelPos.y - panelHeight < 0f)
            {
                panelPos.y += panelHeight;
            }
            return panelPos;
        }
        /// <summary>
        /// Deactive and enable the right part of the panel to show distance to next node (line creation or line edition)
        /// </summary>
        private DistanceToNextNodeCanvas DistanceToNextNodeCanvasPrefab { get { return _lineManager._distanceToNextNodeCanvasPrefab.GetComponent<DistanceToNextNodeCanvas>(); } set{ _lineManager._distanceToNextNodeCanvasPrefab = value.gameObject; } }

        public void DistancePanelInstantiate()
        {
            // The manager's previous distance canvas is destroyed first, and the setter below
            // stores the new one back on the manager, so nodes sharing that manager read the same
            // canvas.
            _lineManager.DestroyDistanceToNextNodeCanvas();
            DistanceToNextNodeCanvasPrefab = _distanceToNextNodeCanvasFactory.Create();
            var distanceToNextNodeCanvasPanel = DistanceToNextNodeCanvasPrefab.GetComponentInChildren<PanelController>();
            var panelTransform = distanceToNextNodeCanvasPanel.GetPanelTransform();
            var panelRect = (panelTransform as RectTransform).rect;
            var panelWidth = panelRect.width;
            var panelHeight = panelRect.height;
            var addItemRectHeight = _addItemController.GetPanelRectTransform().rect.height;
            /// Sig x positions of both panels had to be checked
            float panelVerticalTopCorrect = _addItemController.GetPanelRectTransform().anchoredPosition.x - Input.mousePosition.x;
            // The add-item panel height is passed as the upward offset, which also applies to the
            // first node alone.
            Vector3 panelPos = CalculatePanelPosition(panelTransform, panelWidth, panelHeight, addItemRectHeight, panelVerticalTopCorrect);

            panelTransform.position = panelPos;
        }

        public CircuitLineController BelongingLine()
        {
            // Returns null outside Training Manager mode; in that mode the line is looked up by
            // BelongingLineId.
            bool isInTMMode = simMode.IsTrainingManagerMode();
            if (isInTMMode)
            {
                return _lineManager.GetLineFromLineId(BelongingLineId);
            }
            else
                return null;
        }

        public bool IsInnerNode()
        {
            // Id serves as the node's index in its line: with 5 nodes, ids 0 and 4 are ends and
            // ids 1 to 3 are inner.
            var trainingLine = _lineManager.GetLineFromLineId(BelongingLineId).lineData.nodes;

            bool isTheLast = Id == trainingLine.Count() - 1;
            bool isTheFirst = Id == 0;

            return !isTheLast && !isTheFirst;
        }

        public bool IsTheFirst()
        {
            bool isTheFirst = Id == 0;
            return isTheFirst;
        }

        public bool IsTheLast()
        {
            var trainingLine = _lineManager.GetLineFromLineId(BelongingLineId);
            bool isTheLast = Id == trainingLine.lineData.nodes.Count() - 1;
            // An empty line also counts as last; otherwise the Id must equal the final index.
            bool lineHasNoNodes = trainingLine.lineData.nodes.Count() <= 0;
            return lineHasNoNodes || (isTheLast);
        }

        public void SetNodeSprites()
        {
            // Inner nodes take middle sprites, then the first node takes initial ones, and any
            // other node final ones; a one-node line's node is not inner and gets initial sprites.
            _targetImage.sprite = IsInnerNode() ? _injectedUISettings.middleNormal :
                                    IsTheFirst() ? _injectedUISettings.initialNormal : _injectedUISettings.finalNormal;

            SpriteState spriteST = new SpriteState();
            spriteST.highlightedSprite = (IsInnerNode()) ? _injectedUISettings.middleHover :
                                    IsTheFirst() ? _injectedUISettings.initialHover : _injectedUISettings.finalHover;

            spriteST.pressedSprite = (IsInnerNode()) ? _injectedUISettings.middlePressed :
                                    IsTheFirst() ? _injectedUISettings.initialPressed : _injectedUISettings.finalPressed;

            _button.spriteState = spriteST; 
        }

        public void MoveUp()
        {
            // Syncs the stored position from the transform, then lifts the button: with a
            // separation of 2, a node at y 10 puts its button at y 12.
            Nodepos = this.transform.position;
            _nodeButtonGO.transform.position = Nodepos + Vector3.up * _injectedUISettings.nodeButtonFloorSeparation;
        }
        /// <summary>
        /// Distance between a line and a point
        /// </summary>
        /// <param name="ray">Ray from point to betwen check</param>
        /// <param name="point">Point to check</param>
        public float DistancePointToLineSqr(Ray ray, Vector3 point)
        {
            // With a unit direction, the squared cross product is the squared point-to-line
            // distance: a vertical ray at the origin and point (3, 5, 4) give cross (4, 0, -3) and
            // 25, ignoring height.
            return Vector3.Cross(ray.direction, point - ray.origin).sqrMagnitude;
        }
        /// <summary>
        /// Gets closest point in the list to the vertical line orthogonal to the floor from the control node point
        /// </summary>
        /// <returns>Closest point in the list</returns>
        private Vector3 GetClosestToVerticalFloorPathPoint()
        {
            Ray vertical = new Ray(this.transform.position, Vector3.up);
            // Sorts floor points by squared horizontal distance from the node's vertical line; an
            // empty path yields Vector3.zero from FirstOrDefault.
            return BelongingLine()._floorPath.ToList().OrderBy(point => DistancePointToLineSqr(vertical, point)).FirstOrDefault();
        }

        /// <summary>
        /// Aligns exactly the node to the floor
        /// </summary>
        private void NodeHeightCorrect()
        {
            if (ObjectUtil.IsNotNull(BelongingLine()._floorPath))
            {
                var floorPath = BelongingLine()._floorPath.ToList();
                // IndexOf compares with Vector3 equality, so -1 comes back when the returned point
                // is not in the list, as with an empty path giving Vector3.zero.
                var closestPointIndex = floorPath.IndexOf(GetClosestToVerticalFloorPathPoint());
                Vector3 closestPoint = Vector3.zero;
                if(closestPointIndex != -1)
                {
                    closestPoint = floorPath.ElementAt(closestPointIndex);
                }
                else
                {
                    // Fallback logs the position, then scans for the nearest point by full 3D
                    // distance; with an empty path nothing is found and the node moves to the
                    // origin.
                    Debug.LogError(String.Format("Point: {0:G9}, {1:G9}, {2:G9} not found", this.transform.position.x, this.transform.position.y, this.transform.position.z)); _nearestPoint = Vector3.zero;
                    _distance = float.MaxValue;
                    foreach (var point in floorPath)
                    {
                        if (Vector3.Distance(point, this.transform.position) < _distance)
                        {
                            _distance = Vector3.Distance(point, this.transform.position);
                            _nearestPoint = point;
                        }
                    }
                    closestPoint = _nearestPoint;
                    Debug.LogError(String.Format("nearest point: {0:G9},{1:G9}, {2:G9}", _nearestPoint.x, _nearestPoint.y, _nearestPoint.z));
                }
                // Snaps the node onto the chosen floor point and updates Nodepos, so the stored
                // and transform positions agree.
                this.transform.position = closestPoint;
                Nodepos = this.transform.position;
            }
        }

        /// <summary>
        /// Debug gizmos to get distances from node to floor
        /// </summary>
        private void OnDrawGizmos()
        {
            Gizmos.color = Color.red;
            Gizmos.DrawSphere(_nearestPoint, 0.5f);
        }
        /// <summary>
        /// Sets node size
        /// </summary>
        public void SizeSet()
        {
            var nodeUISize = _injectedUISettings.nodeButtonSize;
            _button.transform.localScale = new Vector3(nodeUISize, nodeUISize, nodeUISize);
        }
        /// <summary>
        /// Convenience method to allign node position and transforms
        /// </summary>
        public void SetNodeUITransform()
        {
            // MoveUp runs before the snap, so the button is placed from the pre-snap position, and
            // NodeHeightCorrect then overwrites Nodepos.
            MoveUp();
            NodeHeightCorrect();
            SizeSet();
        }
        /// <summary>
        /// Sets node visual GUI element
        /// </summary>
        public void SetNodeUIClickable(bool value)
        {
            _nodeButtonCollider.enabled = value;
        }

        /// <summary>
        /// Uses strict bounds: a mouse at 0, or at the full width or height, counts as outside.
        /// </summary>
        bool MouseInScreen { get { return Input.mousePosition.x < Screen.width && Input.mousePosition.x > 0 && Input.mousePosition.y < Screen.height && Input.mousePosition.y > 0; } }

        private void Update()
        {
            // The distance readout runs on the last node while a line is being created and the
            // mouse is inside the screen.
            if (MouseInScreen && IsTheLast() && _lineManager._underInitCreationLine)
            {
                bool mouseRaycast = _tmInputToEntitiesManager.RaycastFromMousePosition(ref mouseWorldPos, _lineManager.groundLayerMask);
                if (mouseRaycast)
                {
                    _distanceToNextNode = Vector3.Distance(Nodepos, mouseWorldPos);
                    // Truncates to two decimals through the string: 12.3456 has its separator at
                    // index 2, giving "12.34 m"; values like "12", "12.3" or "12.34" fail the
                    // length check and keep the previous text.
                    int stringIndexToCutAfter = _distanceToNextNode.ToString().IndexOf(System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator, StringComparison.Ordinal);
                    if (_distanceToNextNode.ToString().Length > stringIndexToCutAfter + 3)
                        _distanceDisplayText = _distanceToNextNode.ToString().Substring(0, stringIndexToCutAfter + 3) + " m";
                }
                else
                {
                    _distanceDisplayText = "Out of range";
                }
                DistanceToNextNodeCanvasPrefab._distanceTextField.text = _distanceDisplayText;
            }
        }
    } 
}
