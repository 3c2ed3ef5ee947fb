/*
 * Request and reply for the product infraction list. The request sends the software type as an
 * int, plus country and language. In the reply, each INFRACTION inside the INFRACTIONS wrapper
 * becomes an XMLInfraction with an id and a description.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace TellaDor.Services
{
    [XmlRoot("PRODUCT_INFRACTIONS_REQUEST")]
    public class ProductInfractionsRequestMessage
    {
        [XmlElement("SW_TYPE")]
        public int SoftwareType { get; set; }

        [XmlElement("COUNTRY")]
        public string Country { get; set; }

        [XmlElement("LANGUAGE")]
        public string Languague { get; set; }
    }

    [XmlRoot("PRODUCT_INFRACTIONS_RESPONSE")]
    public class ProductInfractionsResponseMessage
    {
        /// <summary>
        /// Unlike the other replies, RETURN_CODE is an int here, so non-numeric text makes
        /// deserialization fail.
        /// </summary>
        [XmlElement("RETURN_CODE")]
        public int ReturnCode { get; set; }

        [XmlElement("RETURN_MESSAGE")]
        public string ReturnMessage { get; set; }

        [XmlArray("INFRACTIONS")]
        [XmlArrayItem("INFRACTION")]
        public List<XMLInfraction> infractions;
    }

    public class XMLInfraction
    {
        [XmlElement("ID")]
        public string Id { get; set; }

        [XmlElement("DESCRIPTION")]
        public string Description  { get; set; }
    }


}
