/*
 * Serializable route point: a position, a direction marker and the lane and point ids it came
 * from, mapped to an XML element and attributes.
 */
namespace RouteCreator
{
    using System;
    using System.Xml.Serialization;
    using UnityEngine;

    [System.Serializable]
    public partial class RoutePoint
    {
        /// <summary>
        /// None marks ordinary points; Route sets another value on connector ends, and
        /// InitialRotation skips those points.
        /// </summary>
        public enum Direction
        {
            Left,
            Right,
            Straight,
            None
        }

        // POSITION
        [XmlElement("position")]
        public Vector3 position;

        // CUSTOM ATTRIBUTES
        [XmlAttribute("direction")]
        public Direction direction;

        // LANE ATTRIBUTES
        [XmlAttribute("laneId")]
        public int laneId;

        [XmlAttribute("pointId")]
        public int pointId;

        /// <summary>
        /// Parameterless constructor for XmlSerializer; ids stay 0 here, while the position-only
        /// constructor sets them to -1.
        /// </summary>
        public RoutePoint()
        {
            position = Vector3.zero;
            direction = Direction.None;
        }

        public RoutePoint(Vector3 position)
            : this(position, -1, -1, Direction.None)
        {
        }

        public RoutePoint(Vector3 position, int laneId, int pointId)
            : this(position, laneId, pointId, Direction.None)
        {
        }

        public RoutePoint(Vector3 position, int laneId, int pointId, Direction direction)
        {
            this.position = position;
            this.laneId = laneId;
            this.pointId = pointId;
            this.direction = direction;
        }
    }
}
