/*
 * Holds route metadata and an ordered list of route points, built by appending lane ranges and
 * connectors, each added in reversed point order. RouteVisor and RouteGizmos read the points by
 * index, so list order defines the path. Custom XML serialization writes an info element followed
 * by a points element and reads them back in that same order.
 */
namespace RouteCreator
{
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml;
    using System.Xml.Schema;
    using System.Xml.Serialization;
    using UnityEngine;

    /// <summary>
    /// A collection of route points and route info
    /// It has utility methods to add lanes and connectors
    /// It implements a serializable interface
    /// </summary>
    [System.Serializable]
    public class Route : IEnumerable<RoutePoint>, IXmlSerializable
    {
        public RouteInfo info;

        private List<RoutePoint> points;

        public Route()
        {
            info = new RouteInfo();
            points = new List<RoutePoint>();
        }

        /// <summary>
        /// Adds lane points to the route
        /// </summary>
        public void Add(TSLaneInfo lane, int laneId, int fromId, int toId)
        {
            // The range is inclusive: fromId 3 and toId 6 give 4 points, lane indices 3 to 6,
            // appended as 6, 5, 4, 3. If toId is below fromId the count is not positive and
            // nothing is added.
            int nPoints = toId - fromId + 1;
            // copy points using given range
            // Reverse for correct orientation
            var callback = lane.points.Skip(fromId).Take(nPoints);
            // The point id is computed before Reverse, so each point keeps its index in the lane.
            var rp = callback.Select((p, i) => new RoutePoint(p.point, laneId, i + fromId)).Reverse();
            points.AddRange(rp);
        }

        /// <summary>
        /// Adds connector points to the route
        /// </summary>
        public void Add(TSLaneConnector connector)
        {
            // copy points
            // Reverse for correct orientation
            var rp = connector.points.Select(p => new RoutePoint(p.point)).Reverse().ToArray();

            // mark last point with corresponding direction
            var dir = (RoutePoint.Direction)connector.direction;
            // After reversal the last entry is the connector's first point. The cast maps by
            // underlying value, so the connector's direction values must line up with Left, Right,
            // Straight, None. An empty connector makes Last throw.
            rp.Last().direction = dir;
            points.AddRange(rp);
        }

        public void Reverse()
        {
            points.Reverse();
        }

        public int Count { get { return points.Count; } }
        public bool HasPoints { get { return Count > 0; } }

        public RoutePoint this[int i]
        {
            get { return points[i]; }
        }

        /// <summary>
        /// Clears only the points; info keeps its values.
        /// </summary>
        public void BeReadyForANewRoute ()
        {
            Clear();
        }

        public void Clear ()
        {
            points.Clear();
        }
        public Quaternion InitialRotation()
        {
            if (Count < 2)
            {
                return Quaternion.identity;
            }

            RoutePoint point = this[0];
            // Points marked with a direction, as connector Add sets, are skipped. For points P0,
            // P1 (Left), P2 (None) the rotation looks from P0 toward P2.
            RoutePoint copyPoint = this.Skip(1).FirstOrDefault(p => p.direction == RoutePoint.Direction.None);

            if (copyPoint == null)
            {
                return Quaternion.identity;
            }

            return Quaternion.LookRotation(copyPoint.position - point.position);
        }

        public IEnumerator<RoutePoint> GetEnumerator()
        {
            return points.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public void ReadXml(XmlReader reader)
        {
            // The serializer writes the wrapper element around WriteXml output, so it is consumed
            // here before the info and points elements, which must appear in that order.
            reader.ReadStartElement();

            XmlRootAttribute rootInfo = new XmlRootAttribute("info");
            XmlSerializer serializerInfo = new XmlSerializer(typeof(RouteInfo), rootInfo);
            this.info = (RouteInfo)serializerInfo.Deserialize(reader);
            

            XmlRootAttribute rootPoints = new XmlRootAttribute("points");
            XmlSerializer serializerPoints = new XmlSerializer(typeof(List<RoutePoint>), rootPoints);
            this.points = (List<RoutePoint>)serializerPoints.Deserialize(reader);

            reader.ReadEndElement();
        }


        public void WriteXml(XmlWriter writer)
        {
            XmlRootAttribute rootInfo = new XmlRootAttribute("info");
            XmlSerializer serializerInfo = new XmlSerializer(typeof(RouteInfo), rootInfo);
            serializerInfo.Serialize(writer, this.info);

            XmlRootAttribute rootPoints = new XmlRootAttribute("points");
            XmlSerializer serializerPoints = new XmlSerializer(typeof(List<RoutePoint>), rootPoints);
            serializerPoints.Serialize(writer, this.points);
        }

        public XmlSchema GetSchema()
        {
            return (null);
        }
    }


}
