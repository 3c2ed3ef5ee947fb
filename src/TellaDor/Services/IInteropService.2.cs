using System;
using TellaDor.HUD;
using TellaDor.VehicleDatabase;

namespace TellaDor.Services
{
    public delegate void InteropOperationResult(Interop.IInterOpResult result);
}

namespace TellaDor.Services.Interop
{
    public enum LOGIN_CODES
    {
        LOGIN_CONTINUE = 0,
        LOGIN_ERROR = 1,
        LOGIN_SCHEDULED = 2,
    }

    /// <summary>
    /// Result for the login process.
    /// </summary>
    public interface IInterOpResult : IToPopupData
    {
        int ReturnCode { get; }
        string Message { get; set; }
        bool HasToInterrupt { get; }
        bool Success { get; }
        Exception InnerException { get; }
        int ErrorGroup { get; set; }
        int ErrorCode { get; set; }
        object PayLoad { get; set; }
    }
}
