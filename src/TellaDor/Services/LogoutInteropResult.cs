namespace TellaDor.Services.Interop
{
    /// <summary>
    /// Result of a logout: the payload is the LogoutResponse
    /// </summary>
    public class LogoutInteropResult : InterOpResult
    {
        public LogoutInteropResult(int returnCode, string message) : base(returnCode, message)
        {
        }
    }
}
