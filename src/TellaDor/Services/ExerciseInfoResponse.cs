/*
 * Reply to the exercise info request, read by XmlSerializer from an EXERCISE_INFO_RESPONSE root.
 * Plain elements map to string properties and EXERCISE_CONFIG maps to a nested ExerciseConfig
 * object. Each INFRACTION child inside the EXERCISE_INFRACTIONS wrapper becomes one InfractionData
 * in the Infractions array. ToString flattens all of it into one line of text.
 */
using TellaDor.Services.Infraction;
using System.Linq;
using System.Xml.Serialization;

namespace TellaDor.Services
{

    [XmlRoot("EXERCISE_INFO_RESPONSE")]
    public class ExerciseInfoResponse
    {

        [XmlElement("RETURN_CODE")]
        public string ReturnCode { get; set; }

        [XmlElement("RETURN_MESSAGE")]
        public string ReturnMessage { get; set; }

        [XmlElement("EXERCISE_TYPE")]
        public string ExerciseType { get; set; }

        [XmlElement("TM_FILEPATH")]
        public string TMFilePath { get; set; }

        [XmlElement("SCHEDULED_EXERCISE")]
        public string ScheduledExercise { get; set; }

        [XmlElement("EXERCISE_CONFIG")]
        public ExerciseConfig ExerciseConfig { get; set; }

        /// <summary>
        /// The wrapper element holds the list, and each INFRACTION child inside it becomes one
        /// array entry; when the wrapper is absent the array stays null.
        /// </summary>
        [XmlArray("EXERCISE_INFRACTIONS")]
        [XmlArrayItem("INFRACTION")]
        public InfractionData[] Infractions { get; set; }

        public override string ToString()
        {
            return string.Format("[ExerciseInfoResponse: ReturnCode={0}, ReturnMessage={1}, ExerciseType={2}, TMFilePath={3}, TMFilePath={4}, ExerciseConfig={5}, Infractions={6}]",
                ReturnCode,
                ReturnMessage,
                ExerciseType,
                TMFilePath,
                ScheduledExercise,
                ExerciseConfig,
                Infractions != null ? string.Join(",", Infractions.ToList().Select(x => x.ToString())) : string.Empty);
        }
    }
}
