namespace TellaDor.Services
{
    /// <summary>
    /// Manager of the steps of a running Training Manager exercise
    /// </summary>
    public interface ITrainingManagerStepManager
    {
    }
}
