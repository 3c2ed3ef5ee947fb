namespace TellaDor.Services.Interop
{
    /// <summary>
    /// Result of a session begin request
    /// </summary>
    public class BeginExerciseInteropResult : InterOpResult
    {
        public BeginExerciseInteropResult(int returnCode, string message) : base(returnCode, message)
        {
        }
    }
}
