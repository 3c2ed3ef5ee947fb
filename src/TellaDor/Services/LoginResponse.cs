/*
 * Login reply read by XmlSerializer from a LOGIN_RESPONSE root. It carries the return code and
 * message, the session id, student and instructor profiles, and free, listed and scheduled
 * exercise blocks. Any element missing from the XML leaves its field null.
 */
using System.Xml.Serialization;

namespace TellaDor.Services
{
    [XmlRoot("LOGIN_RESPONSE")]
    public class LoginResponse
    {

        [XmlElement("RETURN_CODE")]
        public string ReturnCode;

        [XmlElement("RETURN_MESSAGE")]
        public string ReturnMessage;

        [XmlElement("SESSION_ID")]
        public string SessionID;

        /// <summary>
        /// Student and instructor share the BaseStudent type, each under its own element name.
        /// </summary>
        [XmlElement("STUDENT_PROFILE")]
        public BaseStudent StudentProfile;

        [XmlElement("INSTRUCTOR_PROFILE")]
        public BaseStudent InstructorProfile;

        [XmlElement("FREE_EXERCISE")]
        public FreeExercise freeExercise;

        [XmlElement("EXERCISES")]
        public Exercises exercises;

        [XmlElement("SCHEDULED_EXERCISE")]
        public ScheduledExercise scheduledExercise;

        public override string ToString()
        {
            return string.Format("[LoginResponse: ReturnCode={0}, ReturnMessage={1}, SessionID={2}, StudentProfile={3}, InstructorProfile={4}, freeExercise={5}, exercises={6}, scheduledExercise={7}]",
                ReturnCode, ReturnMessage, SessionID, StudentProfile, InstructorProfile, freeExercise, exercises, scheduledExercise);
        }
    }

}
