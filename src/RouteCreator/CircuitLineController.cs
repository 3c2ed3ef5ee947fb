namespace RouteCreator
{
    using System.Xml.Serialization;
    using UnityEngine;

    /// <summary>
    /// A circuit line of the exercise (the line a train drives along) and its edition state in the scene editor
    /// </summary>
    [System.Serializable]
    public class CircuitLineController
    {
        /// <summary>The line has been closed (its creation is finished)</summary>
        [XmlIgnore]
        public bool _isClosed;

        /// <summary>Floor points of the line, to lay its nodes on the terrain</summary>
        [XmlIgnore]
        public Vector3[] _floorPath;

        /// <summary>The line is being edited</summary>
        [XmlIgnore]
        public bool EditionStatus { get; set; }

        /// <summary>The line itself: its id, name, look, nodes and floor points</summary>
        public TmCircuitLine lineData;
    }
}
