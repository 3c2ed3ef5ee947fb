namespace TellaDor.Services
{
    /// <summary>
    /// Holds what a coroutine produces, for its caller to read once the coroutine has finished.
    /// </summary>
    public class CoroutineResult<T>
    {
        public T Result { get; set; }
    }
}
