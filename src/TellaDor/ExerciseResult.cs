using TellaDor.Services.Infraction;
using System.Collections.Generic;
using UnityEngine;
namespace TellaDor
{
	/// <summary>
	/// Has the results of the exercise
	/// </summary>
	public class ExerciseResult : ScriptableObject, IExerciseResult 
    {

		/// <summary>
		/// Neither the lists nor the statistics dictionary is created here; they stay null until
		/// assigned. As a ScriptableObject this type is created with
		/// ScriptableObject.CreateInstance rather than new.
		/// </summary>
		private List<HistoryLog> _Infractions;
		public List<HistoryLog> Infractions { get { return _Infractions; } set { _Infractions = value; } }

		private List<EventHistory> _Events;
		public List<EventHistory> Events { get { return _Events; } set { _Events = value; } }

        /// <summary>
        /// Null until assigned, like the other collections.
        /// </summary>
        public List<Goal> Goals { get; set; }

		/// <summary>
		/// Gets or sets the amount of goals made in the exercise
		/// </summary>
		/// <value>The amount of goals made in the exercise.</value>
		public int RepetitionsOfGoals { get; set; }

		/// <summary>
		/// Gets or sets the required goals to overcome the exercise.
		/// </summary>
		/// <value>The required goals to overcome the exercise.</value>
		public int RequiredGoals { get; set; }

        private Dictionary<string,string> _Statistics;
        public Dictionary<string, string> Statistics { get { return _Statistics; } set { _Statistics = value; } }

        /// <summary>
        /// Gets or sets the starting points.
        /// </summary>
        /// <value>The starting points.</value>
        public int StartingPoints { get; set; }
        /// <summary>
        /// Gets or sets the end points.
        /// </summary>
        /// <value>The end points.</value>
        public int EndPoints { get; set; }

        /// <summary>
        /// Seconds that the exercise lasted, by its clock (the results panel shows them).
        /// </summary>
        public float ExerciseTime { get; set; }

    }
}
