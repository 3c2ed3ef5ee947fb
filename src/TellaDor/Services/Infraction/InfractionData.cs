using System.Xml.Serialization;

namespace TellaDor.Services.Infraction
{
    /// <summary>
    /// An infraction of the exercise, as the server lists them in the exercise info (EXERCISE_INFRACTIONS/INFRACTION):
    /// its id and its description, as in the server's infraction catalogue (XMLInfraction).
    /// </summary>
    public class InfractionData
    {
        [XmlElement("ID")]
        public string Id { get; set; }

        [XmlElement("DESCRIPTION")]
        public string Description { get; set; }

        public override string ToString()
        {
            return string.Format("[InfractionData: Id={0}, Description={1}]", Id, Description);
        }
    }
}
