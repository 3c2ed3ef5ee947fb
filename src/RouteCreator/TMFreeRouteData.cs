/*
 * XML-serializable description of a free route: id, name, prefab, node settings, character
 * transform, initial speed, loop flag, scripts and floor points. The runtime node list is not
 * serialized. The path and settings properties read straight from it, and the serializable
 * settings list is refreshed from it when it is present. A snapshot of the name, speed, loop flag
 * and deep-copied node settings can be taken and later restored onto the nodes.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using TinyTeam.UI;
using TrainingManager;
using UnityEngine;

namespace RouteCreator
{

    [System.Serializable]
    public class TMFreeRouteData : ICustomArrayProvidable
    {
        /// <summary>
        /// Snapshot filled by createInitDataStruct and read by resetToInitValues.
        /// </summary>
        private struct InitData
        {
            public string name;
            public float initialSpeed;
            public bool loop;
            public List<FreeRouteNode.Settings> nodeSettings;
        }
        [XmlAttribute("id")]
        public int id { get; set; }

        [XmlAttribute("name")]
        public string name { get; set; }

        [XmlAttribute("prefab")]
        public string prefab { get; set; }

        [XmlArray("nodes")]
        [XmlArrayItem("node", typeof(FreeRouteNode.Settings))]
        public List<FreeRouteNode.Settings> nodeSettingsSerializable
        {
            get
            {
                // With no stored list but live nodes present, a fresh list is returned without
                // being stored.
                if (ObjectUtil.IsNull(_nodeSettingsSerializable) && ObjectUtil.IsNotNull(nodes))
                {
                    return nodes.NodeSettings.ToList();
                }
                else
                {
                    // Otherwise, live node settings, when present, replace the stored list.
                    // Without nodes, the stored list is returned as is, for example one set during
                    // deserialization.
                    if (ObjectUtil.IsNotNull(nodes) && ObjectUtil.IsNotNull(nodes.NodeSettings))
                    {
                        _nodeSettingsSerializable = nodes.NodeSettings.ToList();
                    }
                    return _nodeSettingsSerializable;
                }
            }
            set
            {
                _nodeSettingsSerializable = value;
            }
        }

        [XmlElement("characterPosition")]
        public Vector3 characterPosition { get; set; }

        [XmlElement("characterRotation")]
        public Vector3 characterRotation { get; set; }

        [XmlElement("characterScale")]
        public Vector3 characterScale { get; set; }

        [XmlElement("initialSpeedInKmh")]
        public float initialSpeed { get; set; }

        [XmlElement("loop")]
        public bool loop { get; set; }

        [XmlArray("scripts")]
        [XmlArrayItem("script", typeof(TMScript))]
        public List<TMScript> Scripts { get; set; }

        [XmlIgnore]
        public Transform[] ControlPath
        {
            get
            {
                // These three properties read nodes directly, so nodes must be set.
                return nodes.ControlPath;
            }
        }

        [XmlIgnore]
        public Transform[] LineRendererPath
        {
            get
            {
                return nodes.LineRendererPath;
            }
        }

        [XmlIgnore]
        public IEnumerable<FreeRouteNode.Settings> NodeSettings
        {
            get
            {
                return nodes.NodeSettings;
            }
        }

        [XmlIgnore]
        public CustomList<FreeRouteNode> nodes;

        [XmlArray("floorPoints")]
        [XmlArrayItem("floorPoint", typeof(Vector3))]
        public List<Vector3> floorPoints { get; set; }

        private InitData _initData;
        private List<FreeRouteNode.Settings> _nodeSettingsSerializable;

        public void createInitDataStruct()
        {

            _initData = new InitData();
            _initData.name = name;
            _initData.initialSpeed = initialSpeed;
            _initData.loop = loop;
            _initData.nodeSettings = new List<FreeRouteNode.Settings>();
            // Deep-copied so that later edits to the live settings do not change the snapshot.
            _initData.nodeSettings = (List<FreeRouteNode.Settings>)DeepCopy(nodes.NodeSettings.ToList());
        }

        /// <summary>
        /// Requires createInitDataStruct to have run first, and a snapshot with at least as many
        /// settings as there are nodes, since node i takes snapshot entry i.
        /// </summary>
        public void resetToInitValues()
        {
            name = _initData.name;
            initialSpeed = _initData.initialSpeed;
            loop = _initData.loop;
            // The snapshot list itself becomes the live settings, so a new deep copy is taken at
            // the end to keep the snapshot separate.
            nodes.NodeSettings = _initData.nodeSettings;
            for (int i = 0; i < nodes.Count(); i++)
            {
                nodes[i].GetSettings = _initData.nodeSettings[i];
            }
            _initData.nodeSettings = (List<FreeRouteNode.Settings>)DeepCopy(nodes.NodeSettings.ToList());
        }

        /// <summary>
        /// Recursive reflection copy. Null stays null, and value types and strings are returned as
        /// they are. Arrays are rebuilt element by element. Class instances are created through a
        /// parameterless constructor, and each non-null instance field is copied.
        /// </summary>
        private object DeepCopy(object obj)
        {
            if (obj == null)
                return null;
            System.Type type = obj.GetType();

            if (type.IsValueType || type == typeof(string))
            {
                return obj;
            }
            else if (type.IsArray)
            {
                // The element type is found by removing "[]" from the array type's full name.
                System.Type elementType = System.Type.GetType(type.FullName.Replace("[]", string.Empty));
                var array = obj as System.Array;
                System.Array copied = System.Array.CreateInstance(elementType, array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    copied.SetValue(DeepCopy(array.GetValue(i)), i);
                }
                return System.Convert.ChangeType(copied, obj.GetType());
            }
            else if (type.IsClass)
            {

                // Activator.CreateInstance throws if the type has no public parameterless
                // constructor.
                object toret = System.Activator.CreateInstance(obj.GetType());
                System.Reflection.FieldInfo[] fields = type.GetFields(System.Reflection.BindingFlags.NonPublic |
                            System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance);
                foreach (System.Reflection.FieldInfo field in fields)
                {
                    object fieldValue = field.GetValue(obj);
                    // Null fields are left as the new instance's constructor set them.
                    if (fieldValue == null)
                        continue;
                    field.SetValue(toret, DeepCopy(fieldValue));
                }
                return toret;
            }
            else
                throw new System.ArgumentException("Unknown type");
        }
    }
}
