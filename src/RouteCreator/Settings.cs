/*
 * Plain data record of one circuit line node: its id, owning line id, position and
 * line-render-path flag, mapped to XML element names for serialization.
 */
using System.Xml.Serialization;
using UnityEngine;

namespace RouteCreator
{
    /// <summary>
    /// Serializable data of a circuit line node
    /// </summary>
    [System.Serializable]
    public class Settings
    {
        [XmlElement("id")]
        public int Id { get; set; }

        [XmlElement("belongingLineId")]
        public int BelongingLineId { get; set; }

        [XmlElement("nodePos")]
        public Vector3 Nodepos { get; set; }

        [XmlElement("isPartOfLineRenderPath")]
        public bool IsPartOfLineRenderPath { get; set; }
    }
}
