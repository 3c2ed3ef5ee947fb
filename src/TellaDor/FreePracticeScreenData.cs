/*
 * Unity ScriptableObject holding the free practice screen's title, exercise configuration,
 * exercise list and free exercise. The constructors set only the title and the configuration, and
 * the one-argument form uses "free_practice_title". A null configuration throws
 * NullReferenceException, and Exercises and FreeExercise stay null until they are assigned.
 */
using System.Xml.Serialization;
using UnityEngine;

namespace TellaDor {
	public class FreePracticeScreenData : ScriptableObject {

		#region XML Serialization Properties

		[XmlAttribute("title")]
		public string Title { get; set; }
        public IExerciseConfiguration ExerciseConfiguration { get; set; }
        public Exercises Exercises { get; set; }
        public FreeExercise FreeExercise { get; set; }

        #endregion
		public FreePracticeScreenData(){
		
		}

        public FreePracticeScreenData(IExerciseConfiguration exerciseConfiguration) : this("free_practice_title", exerciseConfiguration)
        {

        }

        /// <summary>
        /// Free practice screen data
        /// </summary>
        /// <param name="title">Title.</param>
        public FreePracticeScreenData(string title, IExerciseConfiguration exerciseConfiguration) {
			Title = title;

			if (exerciseConfiguration != null) {
                ExerciseConfiguration = exerciseConfiguration;
			} else {
				throw new System.NullReferenceException ("Initializing Teaching Plan Screen Data with null parameters");
			}
		}
	}
}
