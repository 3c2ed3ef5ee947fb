using System.Xml.Serialization;

namespace TellaDor { 
	/// <summary>
	/// Root of the exercise data. State selects the mode, and Course holds the available courses
	/// with their exercises.
	/// </summary>
	public class Exercises{
		/// <summary>
		/// Gets or sets the state.
		/// </summary>
		/// <returns>The state.  0 is Plan de Clase, 1 es Libre.</returns>
		[XmlElement("EXERCISE_STATE")]
		public string State { get; set; }

		/// <summary>
		/// Courses sit inside a COURSES wrapper, one COURSE element each. If the wrapper is absent,
		/// the array stays null.
		/// </summary>
		[XmlArray("COURSES")]
		[XmlArrayItem("COURSE")]
		public Course[] Course { get; set; }

		/// <summary>
		/// Determines whether this instance is plan clase.
		/// </summary>
		/// <returns><c>true</c> if this instance is exercise plan; otherwise, <c>false</c>.</returns>
		public bool IsTeachingPlan()
		{
			// Only the exact text "0" counts. Values such as " 0" or "00" return false.
			return State.Equals ("0");
		}

		/// <summary>
		/// Returns a <see cref="System.String"/> that represents the current <see cref="Exercises"/>.
		/// </summary>
		/// <returns>A <see cref="System.String"/> that represents the current <see cref="Exercises"/>.</returns>
		public override string ToString ()
		{
			return string.Format ("[Exercises: State={0}, Course={1}]", State, Course);
		}

		/// <summary>
		/// One exercise entry within a course. All values, including Type and Calification, are
		/// kept as raw strings from the XML.
		/// </summary>
		public class Exercise{
			/// <summary>
			/// Gets or sets the identifier.
			/// </summary>
			/// <returns>The identifier.</returns>
			[XmlElement("EXERCISE_ID")]
			public string ID { get; set; }

			/// <summary>
			/// Gets or sets the name.
			/// </summary>
			/// <returns>The name.</returns>
			[XmlElement("EXERCISE_NAME")]
			public string Name { get; set; }

			/// <summary>
			/// Gets or sets the description.
			/// </summary>
			/// <returns>The description.</returns>
			[XmlElement("EXERCISE_DESCRIPTION")]
			public string Description { get; set; }

			/// <summary>
			/// Gets or sets the type.
			/// </summary>
			/// <returns>The type.</returns>
			[XmlElement("EXERCISE_TYPE")]
			public string Type { get; set; }

			/// <summary>
			/// Gets or sets the calification.
			/// </summary>
			/// <returns>The calification.</returns>
			[XmlElement("EXERCISE_CALIFICATION")]
			public string Calification  { get; set; }

			/// <summary>
			/// Returns a <see cref="System.String"/> that represents the current <see cref="Exercises.Exercise"/>.
			/// </summary>
			/// <returns>A <see cref="System.String"/> that represents the current <see cref="Exercises.Exercise"/>.</returns>
			public override string ToString ()
			{
				return string.Format ("[Exercise: ID={0}, Name={1}, Description={2}, Type={3}, Calification={4}",
					ID, Name, Description, Type, Calification);
			}  
		}
	}
}
