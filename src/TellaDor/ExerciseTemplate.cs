using System;

namespace TellaDor
{
    /// <summary>
    /// Application environment configuration.
    /// </summary>
    [Serializable]
    public class ExerciseTemplate : BaseExerciseConfiguration, IExerciseTemplate
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TellaDor.ExerciseTemplate"/> class.
        /// </summary>
        public ExerciseTemplate ()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TellaDor.ExerciseTemplate"/> class.
        /// </summary>
        /// <param name="id">Id.</param>
        /// <param name="title">Title.</param>
        /// <param name="description">Description.</param>
        public ExerciseTemplate (string id, string title, string description)
        : base (id, title, description)
        {
        }

    }
}
