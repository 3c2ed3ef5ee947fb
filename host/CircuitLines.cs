// The circuit lines of the Training Manager's editor scene (the lines a train drives along), as the scene's assets hold
// them: CircuitLinesInstaller on the scene's context with its settings (the lines' manager, renderer, node, edit and
// distance canvases' prefabs, the default name, colour and width of a new line, the node buttons' settings).
using RouteCreator;
using TMPro;
using UnityEditor.Events;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace TellaDor.Host
{
    public static class CircuitLines
    {
        // The circuit lines' installer on the scene's context (a hook in Routes.AddEditorObjects).
        public static void AddInstaller(GameObject contextObject, SceneContext context)
        {
            var manager = TellaDorHost.Prefab<TrainingManagerEditorCircuitLinesManager>("tm_circuitLinesManager");
            manager.GetComponent<TrainingManagerEditorCircuitLinesManager>().groundLayerMask = 1 << Routes.GroundLayer;
            var renderer = TellaDorHost.Prefab<CircuitLineRenderer>("CircuitLineRenderer");
            renderer.GetComponent<CircuitLineRenderer>()._unityEngineLineRender = renderer.AddComponent<LineRenderer>();
            renderer.GetComponent<CircuitLineRenderer>()._meshCollider = renderer.AddComponent<MeshCollider>();
            var node = TellaDorHost.Prefab<TmCircuitLineNode>("CircuitLineNode");
            var button = TrainingManagerEditor.Button(node.transform, "NodeButton");
            TellaDorHost.SetSerializedField(node.GetComponent<TmCircuitLineNode>(), "_nodeButtonGO", button.gameObject);
            TellaDorHost.SetSerializedField(node.GetComponent<TmCircuitLineNode>(), "_button", button);
            TellaDorHost.SetSerializedField(node.GetComponent<TmCircuitLineNode>(), "_targetImage", button.image);
            TellaDorHost.SetSerializedField(node.GetComponent<TmCircuitLineNode>(), "_nodeButtonCollider", button.gameObject.AddComponent<BoxCollider>());
            UnityEventTools.AddPersistentListener(button.onClick, node.GetComponent<TmCircuitLineNode>().OnButtonClick);
            var distance = TellaDorHost.Prefab<DistanceToNextNodeCanvas>("DistanceToNextNodeCanvas");
            distance.GetComponent<DistanceToNextNodeCanvas>()._distanceTextField = TrainingManagerEditor.Child(distance.transform, "Distance").AddComponent<TextMeshProUGUI>();
            var distancePanel = TrainingManagerEditor.Child(distance.transform, "Panel");
            distancePanel.AddComponent<RectTransform>();
            TellaDorHost.SetSerializedField(distancePanel.AddComponent<PanelController>(), "panel", distancePanel);

            var installer = contextObject.AddComponent<CircuitLinesInstaller>();
            TellaDorHost.SetSerializedField(installer, "_settings", new CircuitLinesInstaller.CircuitLineSettings
            {
                circuitLinesManager = manager,
                circuitLineRenderer = renderer,
                circuitLineNodePrefab = node,
                editCircuitLinesCanvas = EditCanvas(),
                distanceToNextNodeCanvas = distance,
                baseName = "CircuitLine_",
                lineColor = Color.yellow,
                lineWidth = 0.5f,
                nodeUISettings = new NodeUISettings { nodeButtonFloorSeparation = 1f, nodeButtonSize = 1f }
            });
            context.Installers.Add(installer);
        }

        // The edit canvas that a click on a node opens: its panel (CircuitLinePanelController) with the delete and close
        // buttons, which delete the node or close the panel.
        private static GameObject EditCanvas()
        {
            var canvas = TellaDorHost.Prefab<EditCircuitLinesCanvas>("EditCircuitLinesCanvas");
            var panel = TrainingManagerEditor.Child(canvas.transform, "Panel");
            panel.AddComponent<RectTransform>();
            var controller = panel.AddComponent<CircuitLinePanelController>();
            TellaDorHost.SetSerializedField(controller, "panel", panel);
            var buttons = TrainingManagerEditor.Child(panel.transform, "Buttons");
            controller.verticalLayoutRextTransf = buttons.AddComponent<RectTransform>();
            UnityEventTools.AddPersistentListener(TrainingManagerEditor.Button(buttons.transform, "DeleteButton").onClick, controller.DeleteNode);
            UnityEventTools.AddPersistentListener(TrainingManagerEditor.Button(buttons.transform, "CloseButton").onClick, controller.Close);
            return canvas;
        }
    }
}
