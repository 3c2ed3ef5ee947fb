namespace TellaDor.Services.TrainingManager
{
    /// <summary>
    /// Prefabs of the Training Manager scene that its services and models can instantiate
    /// </summary>
    [System.Serializable]
    public class TrainingManagerScenePrefabs
    {
    }
}
