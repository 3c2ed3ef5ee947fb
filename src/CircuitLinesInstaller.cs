/*
 * Binds the inspector settings and a node factory that instantiates the node prefab under a
 * "CircuitLineNodes" group, taking a Vector3 and two ints as creation arguments. The remaining
 * bindings exist only when SimMode reports training manager mode.
 */
using System;
using RouteCreator;
using UnityEngine;
using Zenject;

/// <summary>
/// Installs the circuit lines (the lines a train drives along): their node factory, and in the TM scene editor the
/// manager that edits them, the factories of their renderers and edit canvases, and the node UI settings.
/// </summary>
public class CircuitLinesInstaller : SMKMonoInstaller
{
    [Serializable]
    public class CircuitLineSettings
    {
        [Header("Prefabs")]
        public GameObject circuitLinesManager;
        public GameObject circuitLineRenderer;
        public GameObject circuitLineNodePrefab;
        public GameObject editCircuitLinesCanvas;
        public GameObject distanceToNextNodeCanvas;

        [Header("Line default settings on line creation")]
        public string baseName;
        public Color lineColor;
        public float lineWidth;
        [Tooltip("Distance between the floor points sampled under the line")]
        public float floorPointsSeparation = 1f;

        [Header("Node UI settings")]
        public NodeUISettings nodeUISettings;
    }

    [SerializeField]
    private CircuitLineSettings _settings;

    public override void InstallBindings()
    {
        // Binding the whole settings instance lets every injected class read the prefabs and line
        // defaults from one shared object.
        Container.BindInstance(_settings);
        Container.BindFactory<Vector3, int, int, TmCircuitLineNode, Factory<Vector3, int, int, TmCircuitLineNode>>().FromPrefab(_settings.circuitLineNodePrefab).UnderTransformGroup("CircuitLineNodes");

        if (SimMode.IsTrainingManagerMode())
        {
            // AsSingle gives every consumer one shared manager, and NonLazy has Zenject create it
            // when the container starts instead of on its first injection.
            Container.Bind<TrainingManagerEditorCircuitLinesManager>().FromPrefab(_settings.circuitLinesManager).AsSingle().NonLazy();
            Container.BindFactory<CircuitLineRenderer, CircuitLineRenderer.CircuitLineRendererFactory>().FromPrefab(_settings.circuitLineRenderer).UnderTransformGroup("CircuitLineRenderers");
            Container.BindFactory<EditCircuitLinesCanvas, EditCircuitLinesCanvas.EditCircuitLinesCanvasFactory>().FromPrefab(_settings.editCircuitLinesCanvas);
            Container.BindFactory<DistanceToNextNodeCanvas, DistanceToNextNodeCanvas.DistanceToNextNodeCanvasFactory>().FromPrefab(_settings.distanceToNextNodeCanvas);
            // This binding applies only when a TmCircuitLineNode is the object being injected, so
            // no other type receives these UI settings.
            Container.BindInstance(_settings.nodeUISettings).WhenInjectedInto<TmCircuitLineNode>();
        }
    }
}
