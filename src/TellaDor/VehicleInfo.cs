using System.Xml.Serialization;
namespace TellaDor
{
    /// <summary>
    /// All values are strings exactly as read from XML; nothing here parses or checks them, so
    /// callers convert them.
    /// </summary>
    public class VehicleInfo
    {
        /// <summary>
        /// Gets or sets the speed max.
        /// </summary>
        /// <value>The speed max.</value>
        [XmlElement("SPEED_MAX")]
        public string SpeedMax { get; set; }
        /// <summary>
        /// Gets or sets the RPM max.
        /// </summary>
        /// <value>The RPM max.</value>
        [XmlElement("RPM_MAX")]
        public string RPMMax { get; set; }
        /// <summary>
        /// Gets or sets the RPM green.
        /// </summary>
        /// <value>The RPM green.</value>
        [XmlElement("RPM_GREEN")]
        public string RPMGreen { get; set; }
        /// <summary>
        /// Gets or sets the RPM yellow.
        /// </summary>
        /// <value>The RPM yellow.</value>
        [XmlElement("RPM_YELLOW")]
        public string RPMYellow { get; set; }
        /// <summary>
        /// Gets or sets the RPM red.
        /// </summary>
        /// <value>The RPM red.</value>
        [XmlElement("RPM_RED")]
        public string RPMRed { get; set; }

        /// <summary>
        /// Returns a <see cref="System.String"/> that represents the current <see cref="VehicleInfo"/>.
        /// </summary>
        /// <returns>A <see cref="System.String"/> that represents the current <see cref="VehicleInfo"/>.</returns>
        public override string ToString()
        {
            // Null properties print as empty, since string concatenation treats null as empty.
            return "[VehicleInfo: SpeedMax=" + SpeedMax + ", RPMMax=" + RPMMax + ", RPMGreen=" + RPMGreen + ", RPMYellow=" + RPMYellow + ", RPMRed=" + RPMRed + "]";
        }
    }
}
