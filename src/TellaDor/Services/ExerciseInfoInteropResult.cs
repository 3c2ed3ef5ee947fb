namespace TellaDor.Services.Interop
{
    /// <summary>
    /// Result of an exercise info request: the payload is the ExerciseInfoResponse
    /// </summary>
    public class ExerciseInfoInteropResult : InterOpResult
    {
        public ExerciseInfoInteropResult(int returnCode, string message) : base(returnCode, message)
        {
        }

        public ExerciseInfoInteropResult(int returnCode, string message, bool hasToInterrupt) : base(returnCode, message, hasToInterrupt)
        {
        }
    }
}
