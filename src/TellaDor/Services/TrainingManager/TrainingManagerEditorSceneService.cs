/*
 * Turns editor input into scene changes on the exercise being edited. Item creation and deletion
 * go through Execute, which runs a command and stacks it for Undo and Redo. The stacks are emptied
 * whenever the global service starts or loads another exercise. Each frame, Update drives the
 * active gizmo if one is showing. The gizmo rewrites the target's transform from the mouse until
 * Escape restores it or a later click hands the change to the item's controller. With no gizmo,
 * creation on click enabled and an item selected, Update raycasts a click and creates that item
 * where the ray lands.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RouteCreator;
using TellaDor.Services.Registry;
using TrainingManager;
using UnityEngine;
using VehicleFactory;
using Zenject;

namespace TellaDor.Services.TrainingManager
{
    /// <summary>
    /// Scene service of the Training Manager editor. It creates the items of the exercise in the scene (registering
    /// them in the item managers of the editor's global service) and deletes them, both as undoable commands; it
    /// creates the item selected in the menus where the user clicks; it moves, rotates or scales an item with the
    /// mouse (the "gizmo") until a click keeps the change or Escape drops it; it starts the lane route creators of
    /// the user vehicle and the traffic; and it keeps the options panel of the item being edited.
    /// </summary>
    public class TrainingManagerEditorSceneService : MonoBehaviour, ITrainingManagerEditorSceneService
    {
        private enum GizmoMode
        {
            Move,
            Rotate,
            Scale
        }

        private const string LogTag = "TrainingManagerEditorSceneService";
        private const float RaycastDistance = 500f;
        /// <summary>
        /// Inverts only the bit of layer 2, Unity's built-in Ignore Raycast layer, so the mouse ray
        /// hits every layer except that one.
        /// </summary>
        private const int IgnoreRaycastLayerMask = ~(1 << 2);
        private const float RotationDegreesPerPixel = 0.5f;
        private const float ScalePerPixel = 0.005f;
        private const float MinScale = 0.1f;

        [Inject] private DiContainer _container;
        [Inject] private ITrainingManagerEditorGlobalService _tmGlobalService;
        [Inject] private IAWSCameraService _cameraService;
        [Inject(Id = "userVehicle")] private RouteCreatorManager.Factory _userVehicleRouteFactory;
        [Inject(Id = "traffic")] private RouteCreatorManager.Factory _trafficRouteFactory;

        /// <summary>
        /// The most recent command is on top. Undo pops from here and pushes onto the redo stack,
        /// and Redo does the reverse, so a command moves between the two stacks without being
        /// recreated.
        /// </summary>
        private readonly Stack<TMCommand.ITMCommand> _undoCommands = new Stack<TMCommand.ITMCommand>();
        private readonly Stack<TMCommand.ITMCommand> _redoCommands = new Stack<TMCommand.ITMCommand>();

        private GameObject _selectedPrefab;
        private TMItemType _selectedItemType = TMItemType.None;
        /// <summary>
        /// Set by EnableCreateOnClick; Update creates the selected item on a click only while this
        /// is true.
        /// </summary>
        private bool _createOnClick;
        private PanelController _itemOptionsPanel;

        private GameObject _gizmoTarget;
        private GizmoMode _gizmoMode;
        /// <summary>
        /// The frame in which the gizmo started. The click that opened the gizmo still reports
        /// GetMouseButtonDown in that frame, and this keeps it from being taken as the click that
        /// keeps the change.
        /// </summary>
        private int _gizmoStartFrame;
        /// <summary>
        /// The mouse position and transform when the gizmo started. Rotation and scale are computed
        /// from them every frame, and Escape or a replacing gizmo restores them.
        /// </summary>
        private Vector3 _gizmoMouseStart;
        private Vector3 _originalPosition;
        private Quaternion _originalRotation;
        private Vector3 _originalScale;

        public string ServiceName { get { return GetType().ToString(); } }
        public bool IsServiceReady { get; private set; }

        public event ServiceReady OnServiceReady;
        public event ServiceInitializationFailed OnServiceFailed;

        public bool GizmoShowing { get; set; }

        public PanelController ItemOptionsPanel
        {
            get { return _itemOptionsPanel; }
            // Disables the previous panel only when a different panel replaces it. Assigning null
            // also disables it but, unlike HideItemOptionsPanel, leaves the keyboard map as it
            // was.
            set
            {
                if (ObjectUtil.IsNotNull(_itemOptionsPanel) && _itemOptionsPanel != value)
                {
                    _itemOptionsPanel.EnablePanel(false);
                }
                _itemOptionsPanel = value;
            }
        }

        #region Service

        public void InitializeInScene(IExerciseConfiguration exerciseConfiguration)
        {
            // Any new or loaded exercise empties the undo and redo stacks; FinalizeInScene removes
            // these same handlers.
            _tmGlobalService.OnNewExercise += ClearCommands;
            _tmGlobalService.OnLoadExerciseTemplateSuccess += ClearCommands;

            IsServiceReady = true;
            if (ObjectUtil.IsNotNull(OnServiceReady))
            {
                OnServiceReady(this);
            }
        }

        public void FinalizeInScene()
        {
            _tmGlobalService.OnNewExercise -= ClearCommands;
            _tmGlobalService.OnLoadExerciseTemplateSuccess -= ClearCommands;
            ClearCommands();
            // The items that the editor placed go with the scene; the exercise keeps them
            _tmGlobalService.TMAssetsManager.ClearObjectList();
            _tmGlobalService.TMLogSimAssetsManager.ClearObjectList();
            _tmGlobalService.TMTriggersManager.ClearObjectList();
            _tmGlobalService.TMSpawnPointsManager.ClearObjectList();
            _tmGlobalService.TMPalletsManager.ClearObjectList();
            IsServiceReady = false;
        }

        public void OnExerciseEndInScene()
        {
        }

        #endregion

        #region Commands

        /// <summary>
        /// Runs the command before stacking it, so a command that throws is never stacked. Any new
        /// command empties the redo stack, since the redo history no longer follows from the
        /// current state.
        /// </summary>
        public void Execute(TMCommand.ITMCommand command)
        {
            command.Execute();
            _undoCommands.Push(command);
            _redoCommands.Clear();
        }

        /// <summary>
        /// Does nothing when there is nothing to undo; otherwise the undone command becomes the
        /// next one to redo.
        /// </summary>
        public void Undo()
        {
            if (_undoCommands.Count == 0)
            {
                return;
            }
            TMCommand.ITMCommand command = _undoCommands.Pop();
            command.Undo();
            _redoCommands.Push(command);
        }

        /// <summary>
        /// Redo calls Execute again on the same command object, so a command may be executed more
        /// than once in its life.
        /// </summary>
        public void Redo()
        {
            if (_redoCommands.Count == 0)
            {
                return;
            }
            TMCommand.ITMCommand command = _redoCommands.Pop();
            command.Execute();
            _undoCommands.Push(command);
        }

        /// <summary> The commands of another exercise cannot be undone on this one </summary>
        private void ClearCommands()
        {
            _undoCommands.Clear();
            _redoCommands.Clear();
        }

        #endregion

        #region Items

        /// <summary>
        /// Selects the item that the next click on the scene creates (the menus of the editor call it).
        /// </summary>
        public void SelectItem(GameObject prefab, TMItemType itemType)
        {
            _selectedPrefab = prefab;
            _selectedItemType = itemType;
        }

        public bool IsItemSelected()
        {
            return ObjectUtil.IsNotNull(_selectedPrefab) && _selectedItemType != TMItemType.None;
        }

        public void EnableCreateOnClick(bool enable)
        {
            _createOnClick = enable;
        }

        /// <summary>
        /// Runs creation as a command so it can be undone, then clears the selection. Each
        /// selection therefore creates one item: selecting a trigger and clicking twice creates it
        /// once.
        /// </summary>
        public void CreateSelectedItem(Vector3 position)
        {
            if (!IsItemSelected())
            {
                return;
            }
            Execute(new CreateItemCommand(_selectedPrefab, _selectedItemType, position, this));
            SelectItem(null, TMItemType.None);
        }

        /// <summary>
        /// Instantiates the item at the position, registers it in the manager of its type and names it
        /// "&lt;prefab&gt;_&lt;id&gt;" (its controller reads its id from the name), then lets its controller read it.
        /// </summary>
        public GameObject CreateItem(GameObject prefab, TMItemType itemType, Vector3 position)
        {
            // Instantiating through the Zenject container lets it inject the new item's
            // components.
            GameObject item = _container.InstantiatePrefab(prefab);
            item.transform.position = position;

            // The item is registered before it is named, because the name carries the id that the
            // manager returns.
            int id = RegisterItem(prefab, itemType, item.transform);
            item.name = prefab.name + "_" + id;

            ItemController controller = item.GetComponentInChildren<ItemController>(true);
            if (ObjectUtil.IsNull(controller))
            {
                Debug.LogError(LogTag + " The item " + item.name + " has no item controller");
                // Without a controller the item stays in the scene and registered in its manager,
                // but it is not added to the XML.
                return item;
            }
            // The controller may sit on a child object, so that object takes the same name as the
            // item.
            controller.gameObject.name = item.name;
            controller.InitItem();
            controller.AddItemToXML();
            return item;
        }

        /// <summary>
        /// Adds the item's current transform to the manager of its type and returns the id that
        /// manager gives back.
        /// </summary>
        private int RegisterItem(GameObject prefab, TMItemType itemType, Transform item)
        {
            Vector3 angle = item.rotation.eulerAngles;
            switch (itemType)
            {
                // Assets and indications share the assets manager.
                case TMItemType.Asset:
                case TMItemType.Indication:
                    return _tmGlobalService.TMAssetsManager.AddOrModify(prefab.name, PrefabGuid(prefab), item.position, angle, item.localScale, true);
                case TMItemType.LogSimAsset:
                    return _tmGlobalService.TMLogSimAssetsManager.AddOrModify(prefab.name, PrefabGuid(prefab), item.position, angle, item.localScale, true);
                case TMItemType.Pallet:
                    // Pallets are registered with name, position and angle only, with no GUID or
                    // scale.
                    return _tmGlobalService.TMPalletsManager.AddOrModify(prefab.name, item.position, angle);
                case TMItemType.SpawnPoint:
                    // Spawn points and triggers get their id here, and their name repeats it in
                    // the same prefab_id form that CreateItem uses.
                    int spawnPointId = NewItemId();
                    return _tmGlobalService.TMSpawnPointsManager.AddOrModify(new TMSpawnPoint
                    {
                        Id = spawnPointId,
                        Name = prefab.name + "_" + spawnPointId,
                        Position = item.position,
                        Angle = angle,
                        Enabled = true
                    });
                case TMItemType.Trigger:
                    int triggerId = NewItemId();
                    return _tmGlobalService.TMTriggersManager.AddOrModify(new TMTrigger
                    {
                        Id = triggerId,
                        Name = prefab.name + "_" + triggerId,
                        Position = item.position,
                        Angle = angle,
                        Size = item.localScale,
                        Enabled = true,
                        Visible = true
                    });
                // Any other type, TMItemType.None included, throws before anything is registered,
                // while the instance CreateItem already made stays in the scene.
                default:
                    throw new ArgumentException(LogTag + " No item of type " + itemType);
            }
        }

        private static int NewItemId()
        {
            // A 32-bit hash of a fresh GUID, which can be negative.
            return Guid.NewGuid().GetHashCode();
        }

        /// <summary> The registry GUID of the prefab, by which the exercise finds it again </summary>
        private static string PrefabGuid(GameObject prefab)
        {
            RegistrableIdentity identity = prefab.GetComponent<RegistrableIdentity>();
            // Gives an empty string when the prefab has no RegistrableIdentity.
            return ObjectUtil.IsNotNull(identity) ? identity.GUID : string.Empty;
        }

        public void DeleteItem(GameObject item, TMItemType itemType, string guid = "")
        {
            // A gizmo still working on this item is cancelled first, which restores its transform,
            // so the gizmo stops driving an object that is about to hide.
            if (GizmoShowing && _gizmoTarget == item)
            {
                EndGizmo(false);
            }
            HideItemOptionsPanel();
            Execute(new DeleteItemCommand(item));
        }

        /// <summary> Undoable deletion: the item leaves the exercise and hides until it is undone </summary>
        private class DeleteItemCommand : TMCommand.ITMCommand
        {
            private readonly GameObject _item;

            public DeleteItemCommand(GameObject item)
            {
                _item = item;
            }

            /// <summary>
            /// Deleting only removes the item from the XML and deactivates it; the object is kept
            /// so that Undo can reactivate it.
            /// </summary>
            public void Execute()
            {
                _item.GetComponentInChildren<ItemController>(true).DeleteItemFromXML();
                _item.SetActive(false);
            }

            public void Undo()
            {
                // Reactivates before re-adding to the XML, the reverse order of Execute.
                _item.SetActive(true);
                _item.GetComponentInChildren<ItemController>(true).AddItemToXML();
            }
        }

        public void HideItemOptionsPanel()
        {
            if (ObjectUtil.IsNull(_itemOptionsPanel))
            {
                return;
            }
            _itemOptionsPanel.EnablePanel(false);
            _itemOptionsPanel.SetKeyboardMapEnabled(true);
            _itemOptionsPanel = null;
        }

        #endregion

        #region Gizmos

        public void ShowMoveGizmo(GameObject targetObject)
        {
            ShowGizmo(targetObject, GizmoMode.Move);
        }

        public void ShowRotationGizmo(GameObject targetObject)
        {
            ShowGizmo(targetObject, GizmoMode.Rotate);
        }

        public void ShowScaleGizmo(GameObject targetObject)
        {
            ShowGizmo(targetObject, GizmoMode.Scale);
        }

        /// <summary>
        /// Opening a gizmo while another is showing cancels the first one, so its target goes back
        /// to its starting transform.
        /// </summary>
        private void ShowGizmo(GameObject targetObject, GizmoMode mode)
        {
            if (GizmoShowing)
            {
                EndGizmo(false);
            }
            _gizmoTarget = targetObject;
            _gizmoMode = mode;
            _gizmoStartFrame = Time.frameCount;
            _gizmoMouseStart = UnityEngine.Input.mousePosition;
            _originalPosition = targetObject.transform.position;
            _originalRotation = targetObject.transform.rotation;
            _originalScale = targetObject.transform.localScale;
            GizmoShowing = true;
        }

        private void UpdateGizmo()
        {
            // Only horizontal mouse movement counts, in pixels from where the gizmo started;
            // movement to the right is positive.
            float mouseOffset = UnityEngine.Input.mousePosition.x - _gizmoMouseStart.x;
            Transform target = _gizmoTarget.transform;
            switch (_gizmoMode)
            {
                case GizmoMode.Move:
                    RaycastHit hit;
                    // Hits on the target or its children are skipped, so the item does not move
                    // onto its own colliders. With no usable hit, the item stays where it was last
                    // placed.
                    if (RaycastFromMouse(out hit) && !hit.transform.IsChildOf(target))
                    {
                        target.position = hit.point;
                    }
                    break;
                case GizmoMode.Rotate:
                    // Rotates about world up, applied on top of the original rotation: 100 pixels
                    // to the right gives 50 degrees.
                    target.rotation = Quaternion.AngleAxis(mouseOffset * RotationDegreesPerPixel, Vector3.up) * _originalRotation;
                    break;
                case GizmoMode.Scale:
                    // Scales uniformly from the original scale. 200 pixels right doubles it (1 +
                    // 200 × 0.005 = 2), 180 pixels left gives 0.1, and anything further left stays
                    // at MinScale.
                    target.localScale = _originalScale * Mathf.Max(MinScale, 1f + mouseOffset * ScalePerPixel);
                    break;
            }

            // Escape is checked first, so when Escape and a click arrive in the same frame the
            // change is dropped.
            if (UnityEngine.Input.GetKeyDown(KeyCode.Escape))
            {
                EndGizmo(false);
            }
            else if (UnityEngine.Input.GetMouseButtonDown(0) && Time.frameCount != _gizmoStartFrame)
            {
                EndGizmo(true);
            }
        }

        /// <summary> Keeps the change in the item's data, or puts the item back as it was </summary>
        private void EndGizmo(bool keep)
        {
            // The controller is searched among the target's children and then its parents, so the
            // gizmo target can be either the item root or a part of it.
            Transform target = _gizmoTarget.transform;
            ItemController controller = target.GetComponentInChildren<ItemController>(true) ?? target.GetComponentInParent<ItemController>();
            if (!keep)
            {
                // Restores all three values whatever the mode; each mode changes only one of them.
                target.SetPositionAndRotation(_originalPosition, _originalRotation);
                target.localScale = _originalScale;
            }
            else if (ObjectUtil.IsNotNull(controller))
            {
                switch (_gizmoMode)
                {
                    case GizmoMode.Move: controller.MoveItem(); break;
                    case GizmoMode.Rotate: controller.RotateItem(); break;
                    case GizmoMode.Scale: controller.ScaleItem(); break;
                }
            }
            _gizmoTarget = null;
            GizmoShowing = false;
        }

        #endregion

        /// <summary>
        /// While a gizmo is showing it takes all input, and nothing is created.
        /// </summary>
        private void Update()
        {
            if (GizmoShowing)
            {
                UpdateGizmo();
                return;
            }

            // A click on an item is the item's (it creates the selected item itself)
            RaycastHit hit;
            // A click creates an item only when creation is enabled, an item is selected, the ray
            // hits within RaycastDistance and no ItemController sits above the hit collider.
            if (_createOnClick && IsItemSelected() && UnityEngine.Input.GetMouseButtonDown(0) && RaycastFromMouse(out hit)
                && ObjectUtil.IsNull(hit.transform.GetComponentInParent<ItemController>()))
            {
                CreateSelectedItem(hit.point);
            }
        }

        private bool RaycastFromMouse(out RaycastHit hit)
        {
            // The ray starts at the mouse on the main logic camera;
            // QueryTriggerInteraction.Collide lets trigger colliders stop it too.
            Ray ray = _cameraService.MainCamera.GetComponent<Camera>().ScreenPointToRay(UnityEngine.Input.mousePosition);
            return Physics.Raycast(ray, out hit, RaycastDistance, IgnoreRaycastLayerMask, QueryTriggerInteraction.Collide);
        }

        #region Routes

        public void CreateUserVehicleRoute()
        {
            CreateRoute(_userVehicleRouteFactory, new Route());
        }

        public void CreateTrafficRoute(IEnumerable<TrafficVehicleInfo.Id> trafficVehicles)
        {
            Route route = new Route();
            // The traffic vehicle ids are stored in the route info as their integer values.
            route.info.vehicleType = trafficVehicles.Select(id => (int)id).ToArray();
            CreateRoute(_trafficRouteFactory, route);
        }

        /// <summary> The route creator lets the user pick the lanes; a completed route joins the exercise </summary>
        private void CreateRoute(RouteCreatorManager.Factory factory, Route route)
        {
            // Each route gets a new creator, and the factory passed in decides which kind.
            RouteCreatorManager creator = factory.Create();
            creator.Initialize(route, new RouteEditor(creator, _tmGlobalService));
            // Each completion swaps the route in the exercise's routes. The route last put there
            // is removed (at first, the empty route passed in), along with any entry of the
            // completed route. The completed route is then added, and the captured variable moves
            // to it so the next completion replaces it in turn.
            creator.onRouteCompleted += completedRoute =>
            {
                Routes routes = _tmGlobalService.Exercise.TrainingManagerExercise.Routes;
                routes.Remove(route);
                routes.Remove(completedRoute);
                routes.Add(completedRoute);
                route = completedRoute;
                creator.RebuildWithRouteVisor();
            };
            // The route enters the exercise only through the completion handler above.
            creator.CreateRoute();
        }

        /// <summary> What the route panels edit of a route: its info; editing reopens its lanes </summary>
        private class RouteEditor : IRouteEditor
        {
            private readonly RouteCreatorManager _creator;
            private readonly ITrainingManagerEditorGlobalService _tmGlobalService;

            public RouteEditor(RouteCreatorManager creator, ITrainingManagerEditorGlobalService tmGlobalService)
            {
                _creator = creator;
                _tmGlobalService = tmGlobalService;
            }

            /// <summary>
            /// Read from the creator's route on every access rather than cached.
            /// </summary>
            private RouteInfo Info { get { return _creator.Route.info; } }

            public string Name { get { return Info.name; } set { Info.name = value; } }
            public int[] VehicleType { get { return Info.vehicleType; } set { Info.vehicleType = value; } }
            public int LoopType { get { return Info.loopType; } set { Info.loopType = value; } }
            public float Speed { get { return Info.speed; } set { Info.speed = value; } }
            public int Amount { get { return Info.amount; } set { Info.amount = value; } }
            public float Frecuency { get { return Info.frecuency; } set { Info.frecuency = value; } }

            // The route info has no place for it: it lasts while the editor runs
            public bool Collisionable { get; set; }

            public void Edit()
            {
                _creator.RebuildWithEditableLanes();
            }

            /// <summary>
            /// Removes the route from the exercise before the creator is disposed and its
            /// GameObject destroyed.
            /// </summary>
            public void Delete()
            {
                _tmGlobalService.Exercise.TrainingManagerExercise.Routes.Remove(_creator.Route);
                _creator.Dispose();
                Destroy(_creator.gameObject);
            }
        }

        #endregion
    }
}
