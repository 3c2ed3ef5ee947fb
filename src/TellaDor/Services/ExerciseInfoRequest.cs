/*
 * Request message that XmlSerializer writes as an EXERCISE_INFO_REQUEST root holding a single
 * EXERCISE_ID element; ToString returns it as one readable line.
 */
using System.Xml.Serialization;
namespace TellaDor.Services
{
    [XmlRoot("EXERCISE_INFO_REQUEST")]
    public class ExerciseInfoRequest
    {
        [XmlElement("EXERCISE_ID")]
        public string ExerciseID { get; set; }

        public override string ToString()
        {
            return string.Format("ExerciseInfoRequest =[ExerciseID: {0}]",
                ExerciseID);
        }
    }
}
