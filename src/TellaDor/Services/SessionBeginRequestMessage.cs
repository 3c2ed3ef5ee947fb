/*
 * Session begin request that XmlSerializer writes as a SESSION_BEGIN_REQUEST root. It repeats the
 * login credential set for student and instructor, mixing auto-properties with public fields;
 * XmlSerializer writes both kinds. It then adds the exercise id, the session id and an optional
 * ExerciseConfig block.
 */
using System.Xml.Serialization;

namespace TellaDor.Services
{
    [XmlRoot("SESSION_BEGIN_REQUEST")]
    public class SessionBeginRequestMessage
    {
        /// <summary>
        /// The property shares its type's name, and its SIM_INFO element name matches the login and
        /// logout requests.
        /// </summary>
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

        [XmlElement("EXERCISE_ID")]
        public string ExerciseID { get; set; }

        [XmlElement("SESSION_ID")]
        public string SessionID { get; set; }

        /// <summary>
        /// When this is null it is left out of the XML rather than written as an empty element.
        /// </summary>
        [XmlElement("EXERCISE_CONFIG")]
        public ExerciseConfig ExerciseConfig { get; set; }

        public bool ShouldSerializeLectureExercise()
        {
            return ObjectUtil.IsNotNull(ExerciseConfig);
        }

        public bool ShouldSerializeFreeExercise()
        {
            return ObjectUtil.IsNotNull(ExerciseConfig);
        }

        public override string ToString()
        {
            // Lists every member in a fixed order; ExerciseConfig appears through its own
            // ToString, and null members appear as empty text.
            return string.Format("SimulatorInfo: {0}, StudentID: {1}, InstructorID: {2}, StudentFingerprint: {3}, InstructorFingerprint: {4}, StudentCPF: {5}, InstructorCPF: {6}, StudentEmail={7}, InstructorEmail={8}, StudentCIP={9}, InstructorCIP={10}, AuthenticationType={11}, SWType={12}, ProductType: {13}, ExerciseID: {14}, SessionID: {15}, ExerciseConfig: {16}",
                SimulatorInfo,
                StudentID,
                InstructorID,
                StudentFingerprint,
                InstructorFingerprint,
                StudentCPF,
                InstructorCPF,
                StudentEmail,
                InstructorEmail,
                StudentCIP,
                InstructorCIP,
                AuthenticationType,
                SWType,
                ProductType,
                ExerciseID,
                SessionID,
                ExerciseConfig);
        }
    }
}
