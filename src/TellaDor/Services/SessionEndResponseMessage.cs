/*
 * Reply to the session end request, read from a SESSION_END_RESPONSE root and holding only the
 * return code and message as strings, which ToString puts on one line.
 */
using System.Xml.Serialization;

namespace TellaDor.Services
{
    [XmlRoot("SESSION_END_RESPONSE")]
    public class SessionEndResponseMessage
    {

        [XmlElement("RETURN_CODE")]
        public string ReturnCode { get; set; }

        [XmlElement("RETURN_MESSAGE")]
        public string ReturnMessage { get; set; }

        public override string ToString()
        {
            return string.Format("[SessionEndResponse: Return Code={0}, ReturnMessage={1}",
                 ReturnCode
                , ReturnMessage);
        }
    }
}
