/*
 * Logout reply read from a LOGOUT_RESPONSE root, holding only the return code and message as
 * strings, which ToString shows together.
 */
using System.Xml.Serialization;

namespace TellaDor.Services
{
    [XmlRoot("LOGOUT_RESPONSE")]
    public class LogoutResponse
    {

        [XmlElement("RETURN_CODE")]
        public string ReturnCode { get; set; }

        [XmlElement("RETURN_MESSAGE")]
        public string ReturnMessage { get; set; }

        public override string ToString()
        {
            return string.Format("[LogoutResponse: ReturnCode={0}, ReturnMessage={1}]",
                ReturnCode, ReturnMessage);
        }
    }

}
