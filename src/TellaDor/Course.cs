using System.Xml.Serialization;

namespace TellaDor
{ 
	/// <summary>
	/// Course as mapped to XML. The XmlElement strings fix the element names, so a property can be
	/// renamed, but changing those strings breaks existing documents.
	/// </summary>
	public class Course{
        /// <summary>
        /// Gets or sets the identifier.
        /// </summary>
        /// <returns>The identifier.</returns>
        [XmlElement ("COURSE_ID")]
		public string ID { get; set; }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <returns>The name.</returns>
        [XmlElement ("COURSE_NAME")]
		public string Name { get; set; }

        /// <summary>
        /// Gets or sets the description.
        /// </summary>
        /// <returns>The description.</returns>
        [XmlElement ("COURSE_DESCRIPTION")]
		public string Description { get; set; }

		/// <summary>
		/// Exercises sit inside an EXERCISES wrapper, one EXERCISE element each. If the wrapper is
		/// absent, the array stays null rather than empty.
		/// </summary>
		[XmlArray("EXERCISES")]
		[XmlArrayItem("EXERCISE")]
		public Exercises.Exercise[] Exercise { get; set; }

		/// <summary>
		/// Returns a <see cref="System.String"/> that represents the current <see cref="Course"/>.
		/// </summary>
		/// <returns>A <see cref="System.String"/> that represents the current <see cref="Course"/>.</returns>
		public override string ToString ()
		{
			return string.Format ("[Exercise: ID={0}, Name={1}, Description={2}, Exercise={3}]",
				ID, Name, Description, Exercise);
		}
	}    
}
