/*
 * Logout request that XmlSerializer writes as a LOGOUT_REQUEST root: the SimulatorInfo block plus
 * the student's id, fingerprint and CPF, with a ToString that lists all four on one line.
 */
using System.Xml.Serialization;

namespace TellaDor.Services
{
    [XmlRoot("LOGOUT_REQUEST")]
    public class LogoutRequest
    {
        [XmlElement("SIM_INFO")]
        public SimulatorInfo simInfo;

        [XmlElement("STUDENT_ID")]
        public string StudentID;

        [XmlElement("STUDENT_FINGERPRINT")]
        public string StudentFingerprint;

        [XmlElement("STUDENT_CPF")]
        public string StudentCPF;

        public override string ToString()
        {
            return string.Format("[LogoutRequest: simInfo={0}, StudentID={1}, StudentFingerprint={2}, StudentCPF={3}]",
                simInfo, StudentID, StudentFingerprint, StudentCPF);
        }
    }

}
