using System.Xml.Serialization;

namespace TellaDor
{
    /// <summary>
    /// Free exercise state.
    /// </summary>
    public class FreeExercise
	{
		/// <summary>
		/// Gets or sets the state.
		/// </summary>
		/// <returns>The state.</returns>
		[XmlElement ("FREE_EXERCISE_STATE")]
		public string State { get; set; }

		/// <summary>
		/// Determines whether this instance is free exercise.
		/// </summary>
		/// <returns><c>true</c> if this instance is free exercise; otherwise, <c>false</c>.</returns>
		public bool IsFreeExercise()
		{
			// Here "0" means free exercise, while in Exercises.State "0" means teaching plan. Keep
			// the two checks separate.
			return State.Equals ("0");
		}

		/// <summary>
		/// Returns a <see cref="System.String"/> that represents the current <see cref="FreeExercise"/>.
		/// </summary>
		/// <returns>A <see cref="System.String"/> that represents the current <see cref="FreeExercise"/>.</returns>
		public override string ToString ()
		{
			return string.Format ("[FreeExercise: State={0}]", State);
		}
	}    
}
