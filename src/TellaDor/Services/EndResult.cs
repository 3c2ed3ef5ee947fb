namespace TellaDor.Services.Interop
{
    /// <summary>
    /// Result of a session end request: the payload is the SessionEndResponseMessage
    /// </summary>
    public class EndResult : InterOpResult
    {
        public EndResult(int returnCode, string message) : base(returnCode, message)
        {
        }
    }
}
