/*
 * Session end request written as a SESSION_END_REQUEST root. It carries the same simulator and
 * credential members as the begin request, plus the session id, a status, and begin and end times
 * as plain strings. It also holds an ExerciseResults block and a list of photos. Photo is the
 * small element type used for that list, and both types have a one-line ToString.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace TellaDor.Services
{
    [XmlRoot("SESSION_END_REQUEST")]
    public class SessionEndRequestMessage
    {

        [XmlElement("SIM_INFO")]
        public SimulatorInfo SimulatorInfo { get; set; }

        [XmlElement("STUDENT_ID")]
        public string StudentID { get; set; }

        [XmlElement("INSTRUCTOR_ID")]
        public string InstructorID { get; set; }

        [XmlElement("STUDENT_FINGERPRINT")]
        public string StudentFingerprint { get; set; }

        [XmlElement("INSTRUCTOR_FINGERPRINT")]
        public string InstructorFingerprint { get; set; }

        [XmlElement("STUDENT_CPF")]
        public string StudentCPF { get; set; }

        [XmlElement("INSTRUCTOR_CPF")]
        public string InstructorCPF { get; set; }

        [XmlElement("STUDENT_EMAIL")]
        public string StudentEmail;

        [XmlElement("INSTRUCTOR_EMAIL")]
        public string InstructorEmail;

        [XmlElement("STUDENT_CIP")]
        public string StudentCIP;

        [XmlElement("INSTRUCTOR_CIP")]
        public string InstructorCIP;

        [XmlElement("AUTHENTICATION_TYPE")]
        public string AuthenticationType;

        [XmlElement("SW_TYPE")]
        public string SWType;

        [XmlElement("PRODUCT_TYPE")]
        public string ProductType;

        [XmlElement("SESSION_ID")]
        public string SessionID { get; set; }

        [XmlElement("STATUS")]
        public string Status { get; set; }

        /// <summary>
        /// Times are plain strings, so their format is whatever the caller supplies; nothing here
        /// parses or checks them.
        /// </summary>
        [XmlElement("BEGIN_TIME")]
        public string BeginTime { get; set; }

        [XmlElement("END_TIME")]
        public string EndTime { get; set; }

        [XmlElement("EXERCISE_RESULT")]
        public ExerciseResults ExerciseResults { get; set; }

        /// <summary>
        /// The wrapper is PHOTO and each item is PHOTOS. A null list writes no wrapper at all,
        /// while an empty list writes an empty PHOTO element.
        /// </summary>
        [XmlArray("PHOTO")]
        [XmlArrayItem("PHOTOS")]
        public List<Photo> Photos;

        public bool ShouldSerializeFreeExerciseResults()
        {
            return ObjectUtil.IsNotNull(ExerciseResults);
        }

        public override string ToString()
        {
            // Photos is formatted with List's own ToString, which gives the list's type name
            // rather than each photo's description.
            return string.Format("SimulatorInfo: {0}, StudentID: {1}, InstructorID: {2}, StudentFingerprint: {3}, InstructorFingerprint: {4}, StudentCPF: {5}, InstructorCPF: {6}, SessionID: {7}, StudentEmail={8}, InstructorEmail={9}, StudentCIP:{10}, InstructorCIP={11}, AuthenticationType={12}, SWType={13}, ProductType={14}, Status: {15}, BeginTime: {16}, EndTime: {17}, ExerciseResults: {18}, Photos: {19}",
                SimulatorInfo, StudentID, InstructorID, StudentFingerprint, InstructorFingerprint, StudentCPF, InstructorCPF, SessionID, StudentEmail, InstructorEmail, 
                StudentCIP, InstructorCIP, AuthenticationType, SWType, ProductType,
                Status, BeginTime, EndTime, ExerciseResults, Photos);
        }
    }

    public class Photo
    {
        /// <summary>
        /// Each photo carries only a description element.
        /// </summary>
        [XmlElement("PHOTO_DESCRIPTION")]
        public string Description { get; set; }

        public override string ToString()
        {
            return string.Format("[Photo: Description={0}]", Description);
        }
    }

}
