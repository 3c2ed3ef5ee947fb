/*
 * Builds a registry of Node prefabs from this component's own Node-typed fields, keyed by each
 * field's type, and creates instances from it. Initialize fills the registry, spawns the canvas
 * and reads the traffic lanes. Create<T> instantiates the prefab through the Zenject container,
 * parents it, and passes the Node the current route, editor, lanes and this solver, so nodes
 * receive whichever route SetRoute stored last.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using TellaDor.Services;
using UnityEngine;
using Zenject;

namespace RouteCreator
{
	public class DependencySolver : MonoBehaviour, IDependencySolver
	{
		private DiContainer container;
		private Dictionary<Type, Node>  dictionary;

		public Root                   root;
		public AllLanes               allLanes;
		public LaneFromNode           laneFromNode;
		public RouteVisor             routeVisor;
		public Lane                   lane;
		public LaneWithOnlyStartNode  laneWithOnlyStartNode;
		public LastPoint              lastPoint;
		public ConfirmPopup           confirmPopup;
		public Leaf                   leaf;
		public AlignLeaf              alignedLeaf;
		public Connectors             connectors;
		public PointLeaf              pointLeaf;
		public EditRoutePopup         editRoutePopup;


		private IAWSCameraService        cameraService;
        public  Canvas                   canvasPrefab;
		private Canvas                   canvas;
		private TellaDor.Services.ITrafficService trafficService;
		private         TSLaneInfo[]               lanes;
		private         Route                      route;
		private         IRouteEditor               routeEditor;

		[Inject]
		private void Inject(DiContainer c, IAWSCameraService cameraService, TellaDor.Services.ITrafficService trafficService)
		{
			container = c;
			this.cameraService = cameraService;
			this.trafficService = trafficService;
		}

		public void Initialize(IRouteEditor routeEditor)
		{
			dictionary = new Dictionary<Type, Node>();
			GetPrefabs();

			canvas = Instantiate(canvasPrefab);
			canvas.worldCamera = cameraService.MainCamera.GetComponentInChildren<Camera>();

			lanes = trafficService.TsMainManager.lanes;

			this.routeEditor = routeEditor;
		}

		public void SetRoute(Route r)
		{
			route = r;
		}

		public T Create<T>() where T : Node
		{
			return Create<T>(null);
		}

		public T Create<T>(Node parent) where T : Node
		{
			// T must be the exact type of a registered field; a subtype or an unregistered type
			// throws KeyNotFoundException.
			var original = dictionary[typeof(T)];

			Transform prefabParentTransform = parent != null ? parent.transform : null;
			var prefab = container.InstantiatePrefab(original);
			// A null parent leaves the instance at the scene root.
			prefab.transform.parent = prefabParentTransform;
			var instance = prefab.GetComponent<T>();
			instance.Create(parent, route, routeEditor, lanes, this);
			return instance;
		}

		public Canvas GetCanvas()
		{
			return canvas;
		}

		private void GetPrefabs()
		{
			const BindingFlags flags      = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy;
			var                baseType   = typeof (Node);
			// The NonPublic and Instance flags let private Node fields register too, and each
			// field's declared type becomes its key.
			var                subClasses = GetType().GetFields(flags).Where(field => baseType.IsAssignableFrom(field.FieldType));
			foreach (var field in subClasses)
			{
				var fieldInfo = (Node)field.GetValue(this);
				// An unassigned Node field stops initialization with an exception that names the
				// field.
				if (fieldInfo == null)
				{
					throw new NullReferenceException(string.Format("Field {0} is null in Node Factory", field.Name));
				}
				// Two fields of the same type would make Add throw ArgumentException, so each Node
				// type can appear once.
				dictionary.Add(field.FieldType, fieldInfo);		
			}	
		}

	}
}
