/*
 * Holds one exercise's setup for both XML and Unity serialization: id, title, description, session
 * time, scenery, a parameter list and a training-manager exercise. Both constructors start with an
 * empty parameter list and a new TmExercise, so neither is null after construction. The
 * three-argument constructor also sets id, title and description.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using TellaDor.Configuration;
using UnityEngine;


namespace TellaDor {
    /// <summary>
    /// This class manages the base configuration for an basic exercise
    /// </summary> 
    [System.Serializable]
    public class BaseExerciseConfiguration : IBaseExerciseConfiguration {

        //Default exercise duration
        public  const string DEFAULT_EXERCISE_DURATION = "1800";
        /// <summary>
        /// The constructors do not apply these defaults, so ExerciseTime starts at 0.
        /// </summary>
        public const int DEFAULT_EXERCISE_DURATION_INT = 1800;

        /// <summary>
		/// Parameters defined in the current exercise
		/// </summary>	
        [SerializeField] protected List<Param> _parameters;

        /// <summary>
        /// Scenery used in the current exercise
        /// </summary>	
        [SerializeField] protected string _Scenery;

        /// <summary>
        /// Backing field for TrainingManagerExercise, exposed through an XmlElement so it is
        /// written as a nested element.
        /// </summary>
        private TrainingManager.TmExercise _tmExercise;


        public BaseExerciseConfiguration() {
            _parameters = new List<Param>();
            _tmExercise = new TrainingManager.TmExercise();
        }

        public BaseExerciseConfiguration(string id, string title, string description) : this() {
            Id = id;
            Title = title;
            Description = description;
            _tmExercise = new TrainingManager.TmExercise();
        }

        #region IExerciseConfiguration 

        [XmlAttribute("id")] public virtual string Id { get; set; }

        [XmlAttribute("title")] public virtual string Title { get; set; }

        [XmlAttribute("description")] public virtual string Description { get; set; }

        /// <summary>
        /// Written to the sessionTime attribute.
        /// </summary>
        [XmlAttribute("sessionTime")] public virtual int ExerciseTime { get; set; }

        /// <summary>
        /// Reads and writes the same _Scenery field that Unity serializes, so both serializers see
        /// one value.
        /// </summary>
        [XmlAttribute("scenery")] public virtual string Scenery { get { return _Scenery; } set { _Scenery = value; } }

        /// <summary>
        /// The getter builds a new array on each call, so adding or replacing entries in it does
        /// not change the stored list; assign the property to replace the list. Assigning null
        /// throws from ToList.
        /// </summary>
        [XmlArrayItem("parameter")] public virtual Param[] Parameters { get { return _parameters.ToArray(); } set { _parameters = value.ToList(); } }


        [XmlElement(Type = typeof(TrainingManager.TmExercise))]
        public virtual TrainingManager.TmExercise TrainingManagerExercise {
            get { return _tmExercise; }
            set { _tmExercise = value; }
        }

        #endregion


    }
}
