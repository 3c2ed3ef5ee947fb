using System;
using System.Xml.Serialization;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace RouteCreator
{
    /// <summary>
    /// A node of a free route (the scripted path of an entity): where it is, and how the entity drives from it to the
    /// next node (lights, backwards, forced or maximum speed, acceleration, brake intensity). A passive node only
    /// shapes the path and keeps the configuration of the node before it. New nodes take the default node settings.
    /// </summary>
    public class FreeRouteNode : MonoBehaviour, INodeSettingsAccesible
    {
        /// <summary> Serializable data of a free route node (its own XML type name: RouteCreator.Settings is the circuit lines' node) </summary>
        [Serializable]
        [XmlType("FreeRouteNodeSettings")]
        public class Settings
        {
            [XmlElement("id")]
            public int Id { get; set; }

            [XmlElement("belongingRouteId")]
            public int BelongingRouteId { get; set; }

            [XmlElement("nodePos")]
            public Vector3 NodePos { get; set; }

            [XmlElement("lights")]
            public bool Lights { get; set; }

            [XmlElement("backwards")]
            public bool Backwards { get; set; }

            [XmlElement("forceVehicleSpeed")]
            public bool ForceVehicleSpeed { get; set; }

            [XmlElement("forcedSpeedInKmh")]
            public float ForcedSpeedInKmh { get; set; }

            [XmlElement("maxSpeedInKmh")]
            public float MaxSpeed { get; set; }

            [XmlElement("accelerationInms2")]
            public float AccelerationInms2 { get; set; }

            [XmlElement("brakeIntensity")]
            public float BrakeIntensity { get; set; }

            [XmlElement("isPasiveNode")]
            public bool IsPasiveNode { get; set; }

            [XmlElement("isPartOfLineRenderPath")]
            public bool IsPartOfLineRenderPath { get; set; }
        }

        public class NodeFactory : Factory<Vector3, int, int, FreeRouteNode>
        {
        }

        [Header("Node UI settings")]
        [SerializeField]
        private GameObject _nodeButtonGO;

        [SerializeField]
        private Button _button;

        [InjectOptional]
        private NodeDefaultSettings _defaultSettings;

        [InjectOptional]
        private NodeUISettings _injectedUISettings;

        private Settings _settings = new Settings();

        /// <summary> The node joined or left the path the route's line renderer draws </summary>
        public event OnNodeToRenderPathEvent onNodeToRendererPathEvent;

        /// <summary> The node itself has been created in the scene editor </summary>
        [Inject]
        public void Constructor(Vector3 nodePosArg, int nodeId, int belongingRouteIdArg)
        {
            _settings = new Settings();
            NodePos = nodePosArg;
            Id = nodeId;
            BelongingRouteId = belongingRouteIdArg;
            _settings.IsPartOfLineRenderPath = true;

            if (ObjectUtil.IsNotNull(_defaultSettings))
            {
                Lights = _defaultSettings.lights;
                Backwards = _defaultSettings.backwards;
                ForceVehicleSpeed = _defaultSettings.forceVehicleSpeed;
                _settings.ForcedSpeedInKmh = _defaultSettings.forcedSpeedinKmh;
                MaxSpeed = _defaultSettings.maxSpeedInKmh;
                AccelerationInms2 = _defaultSettings.accelerationInms2;
                BrakeIntensity = _defaultSettings.brakeIntensity;
                IsPasiveNode = _defaultSettings.isPasiveNode;
            }
        }

        private void Start()
        {
            SetNodeUITransform();
        }

        public int Id { get { return _settings.Id; } set { _settings.Id = value; } }
        public int BelongingRouteId { get { return _settings.BelongingRouteId; } set { _settings.BelongingRouteId = value; } }
        public bool Lights { get { return _settings.Lights; } set { _settings.Lights = value; } }
        public bool Backwards { get { return _settings.Backwards; } set { _settings.Backwards = value; } }
        public bool ForceVehicleSpeed { get { return _settings.ForceVehicleSpeed; } set { _settings.ForceVehicleSpeed = value; } }
        public float MaxSpeed { get { return _settings.MaxSpeed; } set { _settings.MaxSpeed = value; } }
        public float AccelerationInms2 { get { return _settings.AccelerationInms2; } set { _settings.AccelerationInms2 = value; } }
        public float BrakeIntensity { get { return _settings.BrakeIntensity; } set { _settings.BrakeIntensity = value; } }
        public bool IsPasiveNode { get { return _settings.IsPasiveNode; } set { _settings.IsPasiveNode = value; } }

        public Vector3 NodePos
        {
            get { return _settings.NodePos; }
            set
            {
                _settings.NodePos = value;
                transform.position = value;
            }
        }

        public bool IsPartOfLineRenderPath
        {
            get { return _settings.IsPartOfLineRenderPath; }
            set
            {
                bool changed = _settings.IsPartOfLineRenderPath != value;
                _settings.IsPartOfLineRenderPath = value;
                if (changed && ObjectUtil.IsNotNull(onNodeToRendererPathEvent))
                {
                    onNodeToRendererPathEvent();
                }
            }
        }

        public Settings GetSettings
        {
            get { return _settings; }
            set
            {
                _settings = value;
                transform.position = value.NodePos;
            }
        }

        /// <summary> Places and sizes the node's button above the floor, as the node UI settings say </summary>
        public void SetNodeUITransform()
        {
            if (ObjectUtil.IsNull(_injectedUISettings))
            {
                return;
            }
            if (ObjectUtil.IsNotNull(_nodeButtonGO))
            {
                _nodeButtonGO.transform.position = NodePos + Vector3.up * _injectedUISettings.nodeButtonFloorSeparation;
            }
            if (ObjectUtil.IsNotNull(_button))
            {
                float size = _injectedUISettings.nodeButtonSize;
                _button.transform.localScale = new Vector3(size, size, size);
            }
        }
    }
}
