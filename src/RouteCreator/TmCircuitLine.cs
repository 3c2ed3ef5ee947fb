using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;
using Zenject;

namespace RouteCreator
{

    [System.Serializable]
    public class TmCircuitLine
    {
        /// <summary>
        /// Nodes managed dinamically with custom list wrapper for streamlining node handling
        /// List not hidden to facilitate the access to individual circuit line nodes
        /// </summary>
        [XmlIgnore]
        public CircuitLineNodeCustomList<TmCircuitLineNode> nodes;
        #region Serializable
        [XmlAttribute("id")]
        public int Id { get; set; }

        [XmlAttribute("name")]
        public string Name { get; set; }

        [XmlElement("lineColor")]
        public Color LineColor { get; set; }

        [XmlElement("lineWidth")]
        public float LineWidth { get; set; }
        private List<Settings> _nodeSettingsSerializable;

        /// <summary>
        /// XML Serizalizable property, enlists every node part of the line
        /// </summary>
        [XmlArray("circuitLineNodes"), XmlArrayItem("circuitLineNode", typeof(Settings))]
        public List<Settings> nodeSettingsSerializable
        {
            get
            {
                // With no stored list, this returns fresh settings from nodes without keeping
                // them. Otherwise, whenever nodes is set, the stored list is replaced from nodes
                // on every read, because LineRendererPath is never null. That read also rebuilds
                // dirty arrays.
                if (ObjectUtil.IsNull(_nodeSettingsSerializable) && ObjectUtil.IsNotNull(nodes))
                {
                    return nodes.SettingsList();
                }
                else if (ObjectUtil.IsNotNull(nodes) && ObjectUtil.IsNotNull(nodes.LineRendererPath))
                {
                    _nodeSettingsSerializable = nodes.SettingsList();
                }
                // When nodes is null, for instance straight after deserialization, this returns
                // what the setter received.
                return _nodeSettingsSerializable;

            }
            set
            {
                _nodeSettingsSerializable = value;
            }
        }
        #endregion

        /// <summary>
        /// Control path type of property used for driving the train
        /// Does not use node collision for availability in nodes underground
        /// </summary>
        [XmlIgnore]
        public Transform[] controlPath
        {

            get
            {
                // Reading this before nodes is assigned throws NullReferenceException.
                return nodes.ControlPath;
            }
        }
        /// <summary>
        /// Control path type of property used for driving the train
        /// Use node collision and included only nodes that are part of the line render path. Nodes not included should be underminning terrain
        /// </summary>
        [XmlIgnore]
        public Transform[] lineRendererPath
        {

            get
            {
                return nodes.LineRendererPath;
            }
        }

        /// <summary>
        /// Floor points used to drive path asociated to terrain geometry
        /// </summary>
        [XmlArray("floorPoints"), XmlArrayItem("floorPoint", typeof(Vector3))]
        public List<Vector3> floorPoints { get; set; }
    }
}
