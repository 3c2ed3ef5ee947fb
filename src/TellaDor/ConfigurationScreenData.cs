/*
 * Unity ScriptableObject that carries the configuration screen's title and its exercise
 * configuration. The one-argument constructor uses the title "configuration_title". Both
 * constructors that take a configuration throw NullReferenceException when it is null, while the
 * parameterless one leaves both values unset.
 */
using System.Xml.Serialization;
using UnityEngine;

namespace TellaDor {
    public class ConfigurationScreenData : ScriptableObject {

        [XmlAttribute("title")]
        public string Title { get; set; }

        private IExerciseConfiguration _ExerciseConfiguration;

        /// <summary>
        /// Plain wrapper over _ExerciseConfiguration with no null check, unlike the constructors.
        /// </summary>
        public IExerciseConfiguration ExerciseConfiguration
        {
            get { return _ExerciseConfiguration; }
            set { _ExerciseConfiguration = value; }
        }

        /// <summary>
        /// Configuration screen screen data
        /// </summary>
        public ConfigurationScreenData(){
        
        }

        public ConfigurationScreenData(IExerciseConfiguration exerciseConfiguration): this("configuration_title", exerciseConfiguration){

        }

        public ConfigurationScreenData(string title, IExerciseConfiguration exerciseConfiguration) {
            Title = title;

            if (exerciseConfiguration != null) {
                _ExerciseConfiguration = exerciseConfiguration;
            } else {
                throw new System.NullReferenceException ("Initializing Teaching Plan Screen Data with null parameters");
            }
        }
    }
}
