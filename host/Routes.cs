// The route creator, the free routes and circuit lines, and the Mojo scripts of the Training Manager (product TM), as
// the host builds what their Unity assets hold in the editor scene ("SimulationScene" in TM mode):
// - the lane route creators of the user vehicle and the traffic (RouteCreatorManager, the prefabs that
//   TrainingManagerSceneInstaller binds its factories from): a DependencySolver with a prefab for each node of the
//   tree (root, all lanes, a lane, a lane from a node, a lane with its start only, the last point, the connectors,
//   the leaves a user clicks with their image on the route canvas, the confirmation and edit popups, the route's
//   visor with its line); the confirmation popup asks in the TM's runtime dialog; the edit popup's UI opens the route's
//   panel (the user vehicle's or the traffic's), whose Edit and Delete buttons edit the route's lanes again or delete
//   it, and whose route-modified event closes the popup;
// - the free routes (FreeRoutesInstaller on the scene's context, with FreeRoutesSettingsInstaller's settings: the
//   prefabs of a route's line renderer, of a node with its button, of the runtime manager and of the edit canvas, the
//   characters a route may carry (pedestrians, a ball, a child, a wheelchair), and the default route, node and node UI
//   settings), and the editor's free route manager (Resources "Prefabs/tm_freeRouteManager"); in a simulation, the
//   same installer binds the runtime manager that drives each route's character;
// - the runtime scripts' panel of the editor's runtime menu (MojoRuntimeController): one tab a script (a button and
//   its input field), its save, restore and validate buttons and the validation popup that lists a script's errors.
using System.Linq;
using RouteCreator;
using RouteCreator.UI;
using TellaDor.Services;
using Zenject;
using TMPro;
using TrainingManager;
using TrainingManager.UI;
using UnityEditor.Events;
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.Host
{
    public static class Routes
    {
        public const string MojoRuntimePanelName = "MojoRuntimePanel";

        // The layer of the sceneries' ground, where a click places a free route's node.
        public const int GroundLayer = 0;

        // The tabs of the runtime scripts' panel: each names the script (its method) that its input field holds.
        private static readonly string[] RuntimeScriptTabs = { "Main", "Checks" };

        // What the editor scene adds for this part (a hook in TrainingManagerEditor.AddInstallers).
        public static void AddEditorObjects(GameObject contextObject, SceneContext context)
        {
            TellaDorHost.AddPrefabResource<TrainingManagerEditorFreeRouteManager>("Prefabs/tm_freeRouteManager");
            ((GameObject)Resources.Load("Prefabs/tm_freeRouteManager")).GetComponent<TrainingManagerEditorFreeRouteManager>().groundLayerMask = 1 << GroundLayer;
            AddFreeRoutesInstaller(contextObject, context);
            CircuitLines.AddInstaller(contextObject, context);
            MojoRuntimePanel();
        }

        // The free routes' installers on the scene's context, the settings' installer first.
        public static void AddFreeRoutesInstaller(GameObject contextObject, SceneContext context)
        {
            var settings = ScriptableObject.CreateInstance<FreeRoutesSettingsInstaller>();
            settings.FreeRoutesInstaller = new FreeRoutesInstaller.FreeRouteSettings
            {
                freeRouteLineRenderer = FreeRouteLineRendererPrefab(),
                freeRouteNodePrefab = FreeRouteNodePrefab(),
                freeRoutesRuntimeManager = TellaDorHost.Prefab<FreeRouteRuntimeManager>("FreeRoutesRuntimeManager"),
                editFreeRoutesCanvas = TellaDorHost.Prefab<EditFreeRoutesCanvas>("EditFreeRoutesCanvas"),
                vehicleEntities = TellaDorHost.Prefab<TrafficVehicleFactoryService>("FreeRouteVehicles").GetComponent<TrafficVehicleFactoryService>(),
                pedestrianEntities = new System.Collections.Generic.List<GameObject> { Character("Pedestrian_Man") },
                ball = Character("Ball"),
                child = Character("Pedestrian_Child"),
                wheelChair = Character("Pedestrian_WheelChair"),
                routeDefaultSettings = new RouteDefaultSettings { baseName = "FreeRoute_", initialSpeedInKmh = 10f, loop = false },
                nodeDefaultSettings = new NodeDefaultSettings { maxSpeedInKmh = 20f, accelerationInms2 = 1f, brakeIntensity = 5 },
                nodeUISettings = new NodeUISettings { nodeButtonFloorSeparation = 1f, nodeButtonSize = 1f }
            };
            context.ScriptableObjectInstallers.Add(settings);
            context.Installers.Add(contextObject.AddComponent<FreeRoutesInstaller>());
        }

        // A character of the free routes, in the bundles (Resources) under its name, where the runtime manager loads it.
        private static GameObject Character(string name)
        {
            var character = UnityHost.CreatePrefab(name);
            UnityHost.AddResource(name, character);
            return character;
        }

        private static GameObject FreeRouteLineRendererPrefab()
        {
            var prefab = TellaDorHost.Prefab<FreeRouteLineRenderer>("FreeRouteLineRenderer");
            var renderer = prefab.GetComponent<FreeRouteLineRenderer>();
            renderer._unityEngineLineRender = prefab.AddComponent<LineRenderer>();
            renderer._meshCollider = prefab.AddComponent<MeshCollider>();
            return prefab;
        }

        private static GameObject FreeRouteNodePrefab()
        {
            var prefab = TellaDorHost.Prefab<FreeRouteNode>("FreeRouteNode");
            var button = TrainingManagerEditor.Button(prefab.transform, "NodeButton");
            TellaDorHost.SetSerializedField(prefab.GetComponent<FreeRouteNode>(), "_nodeButtonGO", button.gameObject);
            TellaDorHost.SetSerializedField(prefab.GetComponent<FreeRouteNode>(), "_button", button);
            return prefab;
        }

        // A lane route creator's prefab under its name.
        public static RouteCreatorManager RouteCreatorPrefab(string name)
        {
            var prefab = UnityHost.CreatePrefab(name);
            var manager = prefab.AddComponent<RouteCreatorManager>();
            var solver = prefab.AddComponent<DependencySolver>();
            TellaDorHost.SetSerializedField(manager, "dependencySolver", solver);
            solver.canvasPrefab = TellaDorHost.Prefab<Canvas>(name + "Canvas").GetComponent<Canvas>();
            solver.root = Node<Root>("Root");
            solver.allLanes = Node<AllLanes>("AllLanes");
            solver.lane = Node<Lane>("Lane");
            solver.laneFromNode = Node<LaneFromNode>("LaneFromNode");
            TellaDorHost.SetSerializedField(solver.laneFromNode, "lineRenderer", solver.laneFromNode.gameObject.AddComponent<LineRenderer>());
            solver.laneWithOnlyStartNode = Node<LaneWithOnlyStartNode>("LaneWithOnlyStartNode");
            solver.lastPoint = Node<LastPoint>("LastPoint");
            solver.connectors = Node<Connectors>("Connectors");
            solver.leaf = Leaf<Leaf>("Leaf");
            solver.alignedLeaf = Leaf<AlignLeaf>("AlignLeaf");
            solver.pointLeaf = Leaf<PointLeaf>("PointLeaf");
            solver.confirmPopup = Node<ConfirmPopup>("ConfirmPopup");
            var confirmUI = TrainingManagerEditor.Child(solver.confirmPopup.transform, "ConfirmPopupUI").AddComponent<ConfirmPopupUI>();
            TellaDorHost.SetSerializedField(confirmUI, "node", solver.confirmPopup);
            solver.editRoutePopup = Node<EditRoutePopup>("EditRoutePopup");
            if (name == "TrafficRoute")
            {
                TrafficRoutePanel(EditRoutePopupUI<TrafficRoutePanelController>(solver.editRoutePopup));
            }
            else
            {
                var panel = EditRoutePopupUI<UserRoutePanelController>(solver.editRoutePopup);
                TellaDorHost.SetSerializedField(panel, "repetitionsPanel", TrainingManagerEditor.UIObject(panel.GetPanelTransform(), "RepetitionsPanel"));
            }
            solver.routeVisor = Node<RouteVisor>("RouteVisor");
            TellaDorHost.SetSerializedField(solver.routeVisor, "render", solver.routeVisor.gameObject.AddComponent<LineRenderer>());
            return manager;
        }

        // The edit popup's UI and the route's panel T under it: its panel with the Edit and Delete buttons, its
        // properties' panel and its repetitions' button.
        private static T EditRoutePopupUI<T>(EditRoutePopup popup) where T : TrainingManager.EditRoutePanelController
        {
            var ui = TrainingManagerEditor.Child(popup.transform, "EditRoutePopupUI").AddComponent<EditRoutePopupUI>();
            var controller = TrainingManagerEditor.Child(ui.transform, "EditRoutePanel").AddComponent<T>();
            var panel = TrainingManagerEditor.UIObject(controller.transform, "Panel");
            TellaDorHost.SetSerializedField(controller, "panel", panel);
            TellaDorHost.SetSerializedField(controller, "propertiesPanel", TrainingManagerEditor.UIObject(panel.transform, "PropertiesPanel"));
            TellaDorHost.SetSerializedField(controller, "repetitionsButtonText", TrainingManagerEditor.Child(panel.transform, "RepetitionsButtonText").AddComponent<TextMeshProUGUI>());
            var modified = new UnityEngine.Events.UnityEvent();
            UnityEventTools.AddPersistentListener(modified, ui.Close);
            TellaDorHost.SetSerializedField(controller, "onRouteModified", modified);
            UnityEventTools.AddPersistentListener(TrainingManagerEditor.Button(panel.transform, "EditButton").onClick, controller.EditRoute);
            UnityEventTools.AddPersistentListener(TrainingManagerEditor.Button(panel.transform, "DeleteButton").onClick, controller.DeleteRoute);
            TellaDorHost.SetSerializedField(ui, "node", popup);
            TellaDorHost.SetSerializedField(ui, "panel", controller);
            return controller;
        }

        // The traffic route panel's fields: the repeat and quantity panels, the collision toggle, the frequency, speed
        // and name fields and the quantity button's text.
        private static void TrafficRoutePanel(TrafficRoutePanelController controller)
        {
            var panel = controller.GetPanelTransform();
            foreach (var field in new[] { "oneEntityRepeatPanel", "manyEntitiesRepeatPanel", "quantityPanel" })
            {
                TellaDorHost.SetSerializedField(controller, field, TrainingManagerEditor.UIObject(panel, field));
            }
            TellaDorHost.SetSerializedField(controller, "collisionableToggle", TrainingManagerEditor.ItemToggle(panel, "CollisionableToggle"));
            foreach (var field in new[] { "frequencyInputField", "speedInputField", "nameInputField" })
            {
                TellaDorHost.SetSerializedField(controller, field, TrainingManagerEditor.Child(panel, field).AddComponent<TMP_InputField>());
            }
            TellaDorHost.SetSerializedField(controller, "quantityButtonText", TrainingManagerEditor.Child(panel, "QuantityButtonText").AddComponent<TextMeshProUGUI>());
        }

        // A node's prefab, its name's prefix the node's.
        private static T Node<T>(string name) where T : Node
        {
            var node = TellaDorHost.Prefab<T>(name).GetComponent<T>();
            TellaDorHost.SetSerializedField(node, "prefix", name);
            return node;
        }

        // A leaf's prefab with its image (the leaf moves it onto the route canvas).
        private static T Leaf<T>(string name) where T : Leaf
        {
            var leaf = Node<T>(name);
            var ui = TrainingManagerEditor.Child(leaf.transform, "LeafUI").AddComponent<LeafUI>();
            TellaDorHost.SetSerializedField(ui, "image", ui.gameObject.AddComponent<Image>());
            TellaDorHost.SetSerializedField(leaf, "ui", ui);
            return leaf;
        }

        // The runtime scripts' panel, the first tab open; the scene's context injects it.
        private static void MojoRuntimePanel()
        {
            var panel = new GameObject(MojoRuntimePanelName);
            var controller = panel.AddComponent<MojoRuntimeController>();
            var tabs = new MojoPanelController.ButtonTabDictionary();
            foreach (var tab in RuntimeScriptTabs)
            {
                var field = TrainingManagerEditor.Child(panel.transform, tab + "Script").AddComponent<TMP_InputField>();
                field.text = string.Empty;
                tabs.Add(TrainingManagerEditor.Button(panel.transform, tab), field);
            }
            TellaDorHost.SetSerializedField(controller, "tabs", tabs);
            TellaDorHost.SetSerializedField(controller, "validationPanelController", TrainingManagerEditor.InfoPopup(panel.transform, "ValidationPopup"));
            foreach (var button in new (string Name, UnityEngine.Events.UnityAction Click)[] { ("SaveButton", controller.SaveScripts), ("RestoreButton", controller.Restore), ("ValidateButton", controller.Validate) })
            {
                TrainingManagerEditor.Button(panel.transform, button.Name).onClick.AddListener(button.Click);
            }
            controller.SwitchTab(controller.getTabs.First().Key);
        }
    }
}
