using System;
using UnityEngine;
using Zenject;

namespace TellaDor
{
    /// <summary>
    /// Application environment configuration.
    /// </summary>
    [Serializable]
    public class ExerciseConfiguration : BaseExerciseConfiguration, IExerciseConfiguration
    {
        /// <summary>
        /// The exercise template
        /// </summary>
        [SerializeField]
        protected IExerciseTemplate _exerciseTemplate;

        /// <summary>
        /// Initializes a new instance of the <see cref="TellaDor.ExerciseConfiguration"/> class.
        /// </summary>
        [Inject]
        public ExerciseConfiguration ()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TellaDor.ExerciseConfiguration"/> class.
        /// </summary>
        /// <param name="exerciseTemplate">Exercise template.</param>
        public ExerciseConfiguration (IExerciseTemplate exerciseTemplate)
        {
            // The template may be null. Each overridden getter then falls back to the base value.
            _exerciseTemplate = exerciseTemplate;
        }

        /// <summary>
        /// Gets or sets the exercise template.
        /// </summary>
        /// <value>The exercise template.</value>
        [System.Xml.Serialization.XmlIgnore]
        public IExerciseTemplate ExerciseTemplate
        {
            get {
                return _exerciseTemplate;
            }
            set {
                _exerciseTemplate = value;
            }
        }

        /// <summary>
        /// Title of the exercise.
        /// </summary>
        /// <value>The name.</value>
        public override string Title
        {
            get
            {
                // The value set on this instance wins when it is non-empty. The template's title
                // is used only when the own title is null or empty and the template passes
                // ObjectUtil.IsNotNull.
                if(!String.IsNullOrEmpty(base.Title) || !ObjectUtil.IsNotNull(_exerciseTemplate))
                    return base.Title;
                else
                    return _exerciseTemplate.Title;
            }
            set
            {
                base.Title = value;
            }
        }

        /// <summary>
        /// The Training Manager exercise of the template.
        /// </summary>
        public override TrainingManager.TmExercise TrainingManagerExercise
        {
            // Here the template takes priority whenever it is present, unlike Title and
            // Description. A value given to the setter stays hidden until the template is removed.
            get { return ObjectUtil.IsNotNull(_exerciseTemplate) ? _exerciseTemplate.TrainingManagerExercise : base.TrainingManagerExercise; }
            set { base.TrainingManagerExercise = value; }
        }

        /// <summary>
        /// Gets or sets the description.
        /// </summary>
        /// <value>The description.</value>
        public override string Description
        {
            get
            {
                // This follows the same rule as Title. A non-empty own description wins, otherwise
                // the template's description is used when a template is present.
                if(!String.IsNullOrEmpty(base.Description) || !ObjectUtil.IsNotNull(_exerciseTemplate))
                return base.Description;
            else
                return _exerciseTemplate.Description;
            }
            set
            {
                base.Description = value;
            }
        }

        /// <summary>
        /// Gets or sets the exercise template identifier.
        /// </summary>
        /// <value>The exercise template identifier.</value>
        public string ExerciseTemplateId { get; set; }
    }
}
