using TellaDor.Configuration;

namespace TellaDor.Services
{
    /// <summary>
    /// What a logic camera is created with: the configuration and the exercise.
    /// </summary>
    public class CamParams
    {
        public IConfiguration Configuration { get; private set; }
        public IExerciseConfiguration Exercise { get; private set; }

        public CamParams(IConfiguration configuration, IExerciseConfiguration exercise)
        {
            Configuration = configuration;
            Exercise = exercise;
        }
    }
}
