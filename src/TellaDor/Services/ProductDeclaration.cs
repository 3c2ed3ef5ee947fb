using TellaDor.Exceptions;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

namespace TellaDor.Services
{
    /// <summary>
    /// List of services information to inflate
    /// </summary>
    [XmlRoot("product")]
    public class ProductDeclaration
    {
        /// <summary>
        /// Final product code
        /// </summary>
        [XmlAttribute]
        public string code;

        /// <summary>
        /// Service factory specializations
        /// </summary>
        [XmlArrayItem(Type = typeof(FactoryInfo))]
        public FactoryInfo[] factories;

        /// <summary>
        /// A list of services that the infalter is going to compose
        /// </summary>
        [XmlArrayItem(Type = typeof(POServiceInfo)), XmlArrayItem(Type = typeof(PrefabServiceInfo))]
        public ServiceInfo[] services;
    }
}
