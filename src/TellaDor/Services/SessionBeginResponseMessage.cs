/*
 * Reply to the session begin request, read from a SESSION_BEGIN_RESPONSE root: return code and
 * message, session id and a nested VehicleInfo block, which ToString puts on one line.
 */
using System.Xml.Serialization;

namespace TellaDor.Services
{
    [XmlRoot("SESSION_BEGIN_RESPONSE")]
    public class SessionBeginResponseMessage
    {
        [XmlElement("RETURN_CODE")]
        public string ReturnCode { get; set; }

        [XmlElement("RETURN_MESSAGE")]
        public string ReturnMessage { get; set; }

        [XmlElement("SESSION_ID")]
        public string SessionID { get; set; }

        [XmlElement("VEHICLE_INFO")]
        public VehicleInfo VehicleInfo { get; set; }

        public override string ToString()
        {
            return string.Format("[SessionBeginResponse: Return Code={0}, ReturnMessage={1}, SessionID={2}, VehicleInfo={3}]"
                , ReturnCode
                , ReturnMessage
                , SessionID
                , VehicleInfo);
        }
    }
}
