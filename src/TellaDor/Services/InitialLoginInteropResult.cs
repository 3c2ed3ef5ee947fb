namespace TellaDor.Services.Interop
{
    /// <summary>
    /// Result of the initial login (no student named): the payload is the LoginResponse
    /// </summary>
    public class InitialLoginInteropResult : InterOpResult
    {
        /// <summary>
        /// Adds no members; only the type tells this result apart from other InterOpResults.
        /// </summary>
        public InitialLoginInteropResult(int returnCode, string message) : base(returnCode, message)
        {
        }

        public InitialLoginInteropResult(int returnCode, string message, bool hasToInterrupt) : base(returnCode, message, hasToInterrupt)
        {
        }
    }
}
