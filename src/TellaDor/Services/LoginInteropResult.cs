namespace TellaDor.Services.Interop
{
    /// <summary>
    /// Result of a login: the payload is the LoginResponse, loginCodes tells the login FSM where to go on
    /// </summary>
    public class LoginInteropResult : InterOpResult
    {
        public LOGIN_CODES loginCodes;

        public LoginInteropResult(int returnCode, string message) : base(returnCode, message)
        {
        }

        public LoginInteropResult(int returnCode, string message, bool hasToInterrupt) : base(returnCode, message, hasToInterrupt)
        {
        }
    }
}
