namespace TellaDor
{
    /// <summary>
    /// Template from which an exercise configuration is made
    /// </summary>
    public interface IExerciseTemplate : IBaseExerciseConfiguration
    {
    }
}
